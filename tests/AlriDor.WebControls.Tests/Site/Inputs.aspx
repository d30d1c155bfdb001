<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreInit(object sender, EventArgs e)
    {
        AlriDor.Globals.OsCisloAktUser = decimal.Parse(Request.QueryString["user"] ?? "1");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            foreach (string v in new[] { "a", "b", "c" })
            {
                combo.Items.Add(new Telerik.Web.UI.RadComboBoxItem(v.ToUpper(), v));
                ddl.Items.Add(new ListItem(v.ToUpper(), v));
                cbl.Items.Add(new ListItem(v.ToUpper(), v));
            }
            foreach (var c in new[] { cbx1, cbx2 })
            {
                c.DataSource = new[] { "a", "b" };
                c.DataBind();
            }
            cbl2.DataSource = new[] { "1", "11", "2" };
            cbl2.DataBind();
        }
        reqv.Enabled = Request.QueryString["req"] != null;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        flags.Text = "bezMes=" + AlriDor.Globals.VyjmoutMimoevStav + ";primi=" + AlriDor.Globals.JenPrimiPodrizeni;
        vals.Text = cbl2.SelectedValues;
    }
</script>
<html><head runat="server"><title>Inputs</title></head><body><form runat="server">
<asp:ScriptManager runat="server" />
<ks:TRadButton ID="tog" runat="server" ToggleType="CheckBox" UseSaveSetting="true" Text="Toggle" />
<ks:TRadButton ID="conf" runat="server" AutoPostBack="false" ConfirmText="Opravdu?" ConfirmTitle="[%Pozor%]" NotifikaceText="Hotovo" />
<ks:TRadButton ID="conf2" runat="server" AutoPostBack="false" NotifikaceText="Jinak's" />
<ks:TRadButton ID="save" runat="server" NotifikaceText="[%Uloženo%]" />
<ks:TRadButton ID="save2" runat="server" NotifikaceText="[%Uloženo%]" CausesValidation="false" />
<ks:TRadButton ID="img" runat="server" Width="10px" Height="10px" ResizeMode="Fit" Image-ImageUrl="~/big.png?v=1" />
<ks:TRadButtonBezMES ID="bezmes" runat="server" />
<ks:TRadButtonPrimiPodrizeni ID="primi" runat="server" />
<ks:TRadCheckBox ID="chk" runat="server" UseSaveSetting="true" />
<ks:TRadComboBox ID="combo" runat="server" UseSaveSetting="true" />
<ks:TRadDropDownList ID="ddl" runat="server" UseSaveSetting="true" />
<ks:TCheckBoxList ID="cbl" runat="server" UseSaveSetting="true" />
<asp:Label ID="flags" runat="server" />
<ks:TRadComboBox ID="cbx1" runat="server" AllowCustomText="true" SelectedValue="x" />
<ks:TRadComboBox ID="cbx2" runat="server" SelectedValue="x" />
<ks:TCheckBoxList ID="cbl2" runat="server" SelectedValues="11,2" />
<asp:Label ID="vals" runat="server" />
<asp:TextBox ID="req" runat="server" /><asp:RequiredFieldValidator ID="reqv" runat="server" ControlToValidate="req" />
</form></body></html>
