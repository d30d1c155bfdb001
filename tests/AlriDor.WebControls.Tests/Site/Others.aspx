<%@ Page Language="C#" %>
<%@ Import Namespace="AlriDor.WebControls" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        img.DataValue = new byte[] { 1, 2, 3 };
        for (int i = 0; i < 2; i++)
        {
            TRegisteredScripts.AddScriptToPage(this, "~/a.js", "a");
            TRegisteredScripts.AddCssStyleToPage(this, i == 0 ? "~/a.css" : "~/a.css?v=1");
        }
        if (!IsPostBack)
        {
            zam.SearchCriteria = Request.QueryString["q"];
            zam.DataBind();
        }
    }

    protected void hledej_Click(object sender, EventArgs e)
    {
        zam.SearchCriteria = q.Text;
        zam.DataBind();
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        vybrany.Text = Convert.ToString(Session[AlriDor.Funkce.OsCisloZmena.KlicSession]);
    }
</script>
<html><head runat="server"><title>Others</title></head><body><form runat="server">
<asp:ScriptManager ID="sm" runat="server" />
<ks:TCustomValidator ID="v1" runat="server" MaxLength="5" />
<ks:TCustomValidator ID="v2" runat="server" MaxLength="5" />
<ks:TCustomValidator ID="v3" runat="server" MaxLength="10" />
<ks:TBinaryImage ID="img" runat="server" />
<ks:ProgressPanel ID="prog" runat="server" />
<asp:UpdatePanel ID="up" runat="server"><ContentTemplate><asp:TextBox ID="q" runat="server" /><asp:Button ID="hledej" runat="server" OnClick="hledej_Click" /></ContentTemplate></asp:UpdatePanel>
<ks:SearchZamPanel ID="zam" runat="server" />
<asp:Label ID="vybrany" runat="server" />
</form></body></html>
