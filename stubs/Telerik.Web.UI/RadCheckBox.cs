// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
namespace Telerik.Web.UI
{
    /// <summary>A check box: Checked comes from the post, a change raises CheckedChanged.</summary>
    public class RadCheckBox : System.Web.UI.WebControls.CheckBox { }
}
