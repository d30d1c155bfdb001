<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Data(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        var t = new DataTable();
        t.Columns.Add("minuty", typeof(int));
        if (sender == grid)
        {
            t.Rows.Add(135);
            t.Rows.Add(95);
            t.Rows.Add(DBNull.Value);
        }
        ((Telerik.Web.UI.RadGrid)sender).DataSource = t;
    }
</script>
<html><head runat="server"><title>GridCas</title></head><body><form runat="server">
<ks:TRadGrid ID="grid" runat="server" AllowFilteringByColumn="true" OnNeedDataSource="Data">
  <MasterTableView><Columns><ks:GridCasColumn DataField="minuty" UniqueName="minuty" /></Columns></MasterTableView>
</ks:TRadGrid>
<ks:TRadGrid ID="grid2" runat="server" OnNeedDataSource="Data">
  <MasterTableView><Columns><ks:GridCasColumn DataField="minuty" UniqueName="cas2" /></Columns></MasterTableView>
</ks:TRadGrid>
</form></body></html>
