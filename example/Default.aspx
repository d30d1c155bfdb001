<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="AlriDor.WebControls" %>
<script runat="server">
    // The host application's part: sign-in stand-in, list items, grid data, translations and the search.
    void Page_PreInit(object s, EventArgs e)
    {
        AlriDor.Globals.OsCisloAktUser = decimal.Parse(Request.QueryString["user"] ?? "1");
        // Set in code: Mono's page compiler can't take combined flags in markup.
        grid.KSGridType = TRadGrid.KSGridTypes.Command | TRadGrid.KSGridTypes.Trizeni | TRadGrid.KSGridTypes.Filtrovani | TRadGrid.KSGridTypes.Pager;
    }

    void Page_Load(object s, EventArgs e)
    {
        if (!IsPostBack)
            foreach (string v in new[] { "Praha", "Brno", "Ostrava" })
            {
                combo.Items.Add(new Telerik.Web.UI.RadComboBoxItem(v, v));
                ddl.Items.Add(v);
                cbl.Items.Add(v);
            }
        foto.DataValue = new byte[] { 1, 2, 3 };
        WebControlHelper.ProjdiControls(form1, null, WebControlHelper.ZmenaTextu);
    }

    void grid_NeedDataSource(object s, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        var t = new DataTable();
        t.Columns.Add("os_cislo", typeof(decimal));
        t.Columns.Add("prijmeni");
        t.Columns.Add("jmeno");
        t.Columns.Add("minuty", typeof(int));
        t.Columns.Add("mes", typeof(decimal));
        t.Rows.Add(1, "Novák", "Jan", 480, 1);
        t.Rows.Add(2, "Svobodová", "Eva", 135, 0.5);
        t.Rows.Add(3, "Dvořák", "Petr", 90, 0);
        t.Rows.Add(4, "Nováková", "Marie", 505, 1);
        grid.DataSource = t;
    }

    void hledat_Click(object s, EventArgs e)
    {
        zam.SearchCriteria = hledej.Text;
        zam.DataBind();
    }

    void Page_PreRender(object s, EventArgs e)
    {
        vybrany.Text = "Vybraný zaměstnanec: " + Session[AlriDor.Funkce.OsCisloZmena.KlicSession];
        stav.Text = "Přepínač: " + tog.Checked + ", kombo: " + combo.SelectedValue + ", od: " + grid.Datum.SelectedDatumOd?.ToString("d.M.yyyy");
    }
</script>
<!DOCTYPE html>
<html><head runat="server"><title>AlriDor.WebControls</title>
<script>var KSMaster = { NotifikaceInfo: function (t) { console.log(t); }, Alert: function (t) { alert(t); } };</script>
</head><body><form id="form1" runat="server">
<asp:ScriptManager runat="server" />
<p><asp:Label ID="stav" runat="server" /></p>
<ks:TRadDatePickerInterval ID="interval" runat="server" ParenRadGridID="grid" />
<ks:TRadDatePicker ID="den" runat="server" ParenRadGridID="grid" AutoPostBack="true" />
<ks:TRadGrid ID="grid" runat="server" UseSaveSetting="true"
    AllowFilteringByColumn="true" OnNeedDataSource="grid_NeedDataSource">
  <MasterTableView DataKeyNames="os_cislo">
    <CommandItemTemplate><ks:GridCommandItemControl ID="prikazy" runat="server" />
      <asp:Button ID="excel" runat="server" Text="Excel" CommandName="ExportToExcel" /></CommandItemTemplate>
    <Columns>
      <telerik:GridBoundColumn DataField="os_cislo" HeaderText="Os. číslo" UniqueName="os_cislo" />
      <telerik:GridBoundColumn DataField="prijmeni" HeaderText="[%Příjmení%]" UniqueName="prijmeni" />
      <ks:GridCasColumn DataField="minuty" HeaderText="Čas" UniqueName="minuty" />
      <ks:GridMESColumn DataField="mes" HeaderText="MES" />
      <ks:GridFotoZamColumn DataOsCisloField="os_cislo" HeaderText="Foto" UniqueName="foto" />
      <ks:GridButtonColumnWithFilteringSorting DataField="jmeno" SortExpression="jmeno" Text="Detail"
        CommandName="Select" HeaderText="Jméno" UniqueName="jmeno" />
    </Columns>
  </MasterTableView>
</ks:TRadGrid>
<p>
<ks:TRadButton ID="tog" runat="server" ToggleType="CheckBox" UseSaveSetting="true" Text="Jen aktivní" />
<ks:TRadButton ID="ulozit" runat="server" Text="Uložit" ConfirmText="Opravdu uložit?" NotifikaceText="Uloženo" />
<ks:TRadButtonBezMES ID="bezmes" runat="server" />
<ks:TRadButtonPrimiPodrizeni ID="primi" runat="server" />
<ks:TRadCheckBox ID="chk" runat="server" UseSaveSetting="true" Text="Souhrn" />
<ks:TRadComboBox ID="combo" runat="server" UseSaveSetting="true" />
<ks:TRadDropDownList ID="ddl" runat="server" UseSaveSetting="true" />
<ks:TCheckBoxList ID="cbl" runat="server" UseSaveSetting="true" RepeatDirection="Horizontal" />
</p>
<ks:TRadCalendar ID="kalendar" runat="server" />
<p>
<asp:TextBox ID="datum" runat="server" />
<ks:TCalendarExtender ID="datumExt" runat="server" TargetControlID="datum" />
<ks:TCustomValidator ID="delka" runat="server" ControlToValidate="datum" MaxLength="10" ErrorMessage="Nejvýše 10 znaků" />
<ks:TBinaryImage ID="foto" runat="server" />
</p>
<ks:ProgressPanel ID="progress" runat="server" />
<p>
<asp:TextBox ID="hledej" runat="server" />
<asp:Button ID="hledat" runat="server" Text="[%Hledat%]" OnClick="hledat_Click" />
<asp:Label ID="vybrany" runat="server" />
</p>
<ks:SearchZamPanel ID="zam" runat="server" />
</form></body></html>
