<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_PreInit(object sender, EventArgs e)
    {
        AlriDor.Globals.OsCisloAktUser = decimal.Parse(Request.QueryString["user"] ?? "1");
        if (Request.QueryString["bad"] != null) grid2.KSGridType = AlriDor.WebControls.TRadGrid.KSGridTypes.Command;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        grid.EditaceZakazana = Request.QueryString["lock"] != null;
        grid.NotifikaceDisable = Request.QueryString["quiet"] != null;
        if (Request.QueryString["save"] != null) grid.SaveUserSetting();
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (Request.QueryString["clone"] != null) found.Text = ((AlriDor.WebControls.GridMESColumn)grid.MasterTableView.GetColumn("mes").Clone()).DataField;
        if (Request.QueryString["find"] == null) return;
        grid.PageSize = 2;
        found.Text = AlriDor.WebControls.TRadGrid.FindRowByKeyValue(grid, "os_cislo", Request.QueryString["find"], Request.QueryString["stay"] == null).ToString();
    }

    protected void Data(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        var t = new DataTable();
        t.Columns.Add("os_cislo", typeof(decimal));
        t.Columns.Add("prijmeni");
        t.Columns.Add("castka", typeof(decimal));
        t.Columns.Add("datum", typeof(DateTime));
        t.Columns.Add("je_mes", typeof(decimal));
        t.Rows.Add(1m, "Novák", 1234.5m, new DateTime(2024, 3, 5), 1m);
        t.Rows.Add(2m, "Dvořák", 10m, new DateTime(2024, 12, 24), 0.5m);
        t.Rows.Add(3m, "Svoboda", 0m, null, 0m);
        t.Rows.Add(0m, "Černý", 7m, null, 2m);
        t.Rows.Add(5m, "Adam", 8m, null, null);
        ((Telerik.Web.UI.RadGrid)sender).DataSource = t;
    }
</script>
<html><head runat="server"><title>Grid</title></head><body><form runat="server">
<asp:ScriptManager runat="server" />
<ks:TRadGrid ID="grid" runat="server" KSGridType="Vse" UseSaveSetting="true" AllowFilteringByColumn="true" OnNeedDataSource="Data"
    ClientSettings-ClientEvents-OnCommand="onGridCommand">
  <MasterTableView DataKeyNames="os_cislo" Caption="[%Seznam%]">
    <CommandItemTemplate><ks:GridCommandItemControl ID="cmd" runat="server" /></CommandItemTemplate>
    <Columns>
      <telerik:GridBoundColumn DataField="prijmeni" />
      <telerik:GridNumericColumn DataField="os_cislo" />
      <telerik:GridNumericColumn DataField="castka" DataFormatString="{0:N}" />
      <telerik:GridDateTimeColumn DataField="datum" DataFormatString="{0:d.M.yyyy}" />
      <ks:GridMESColumn DataField="je_mes" ClientBinding="true" />
      <ks:GridFotoZamColumn UniqueName="foto" DataOsCisloField="os_cislo" />
      <ks:GridButtonColumnWithFilteringSorting UniqueName="Detail" DataField="prijmeni" SortExpression="prijmeni" Text="Detail" />
    </Columns>
  </MasterTableView>
</ks:TRadGrid>
<ks:TRadGrid ID="grid2" runat="server" UseSaveSetting="true" OnNeedDataSource="Data">
  <MasterTableView>
    <GroupByExpressions>
      <telerik:GridGroupByExpression>
        <SelectFields><telerik:GridGroupByField FieldName="je_mes" HeaderText="[%Skupina%]" /></SelectFields>
        <GroupByFields><telerik:GridGroupByField FieldName="je_mes" /></GroupByFields>
      </telerik:GridGroupByExpression>
    </GroupByExpressions>
    <Columns>
      <telerik:GridBoundColumn DataField="prijmeni" HeaderText="[%Příjmení%]" HeaderTooltip="[%Nemáte právo editovat%]" />
      <telerik:GridButtonColumn UniqueName="del" Text="[%Smazat%]" ConfirmText="[%Opravdu%]" ConfirmTitle="[%Pozor%]" />
      <telerik:GridTemplateColumn UniqueName="tpl"><ItemTemplate><asp:Label runat="server" Text="[%Uloženo%]" ToolTip="[%Tip%]" /></ItemTemplate></telerik:GridTemplateColumn>
    </Columns>
  </MasterTableView>
</ks:TRadGrid>
<asp:Label ID="found" runat="server" />
</form></body></html>
