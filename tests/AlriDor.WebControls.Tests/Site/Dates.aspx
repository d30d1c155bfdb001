<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreInit(object sender, EventArgs e)
    {
        AlriDor.Globals.OsCisloAktUser = decimal.Parse(Request.QueryString["user"] ?? "1");
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        plain.MaxDate = new DateTime(2030, 12, 31);
        // A user whose culture has a DateFormat_ setting (en-US in web.config).
        var t = System.Threading.Thread.CurrentThread;
        var c = t.CurrentCulture;
        t.CurrentCulture = t.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
        en.Controls.Add(new AlriDor.WebControls.TRadDatePicker { ID = "pickerEn", SelectedDate = new DateTime(2024, 3, 5) });
        en.Controls.Add(new AlriDor.WebControls.TCalendarExtender { ID = "extEn" });
        t.CurrentCulture = t.CurrentUICulture = c;
    }

    protected void grid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        ((Telerik.Web.UI.RadGrid)sender).DataSource = new System.Data.DataTable();
    }

    protected void iv_SelectedDateChanged(object sender, Telerik.Web.UI.Calendar.SelectedDateChangedEventArgs e)
    {
        changed.Text = e.NewDate.Value.ToString("d.M.yyyy");
    }
</script>
<html><head runat="server"><title>Dates</title></head><body><form runat="server">
<asp:ScriptManager runat="server" />
<ks:TRadDatePicker ID="plain" runat="server" Validace="true" />
<ks:TRadDatePickerInterval ID="iv" runat="server" OnSelectedDateChanged="iv_SelectedDateChanged" />
<ks:TRadDatePicker ID="linked" runat="server" ParenRadGridID="grid" />
<ks:TRadDatePickerInterval ID="ivg" runat="server" ParenRadGridID="grid" />
<ks:TRadGrid ID="grid" runat="server" UseSaveSetting="true" OnNeedDataSource="grid_NeedDataSource" />
<ks:TRadDatePicker ID="linked2" runat="server" ParenRadGridID="grid2" />
<ks:TRadGrid ID="grid2" runat="server" OnNeedDataSource="grid_NeedDataSource" />
<ks:TRadCalendar ID="cal" runat="server" />
<asp:TextBox ID="tb" runat="server" /><ks:TCalendarExtender ID="ext" runat="server" TargetControlID="tb" />
<asp:PlaceHolder ID="en" runat="server" />
<asp:Button ID="check" runat="server" Text="OK" />
<asp:Label ID="changed" runat="server" />
</form></body></html>
