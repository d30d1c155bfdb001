// Stand-in for AjaxControlToolkit, written from this project's calls.
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>Keeps the date Format and TargetControlID; renders them as data- attributes of an empty span.</summary>
    public class CalendarExtender : Control
    {
        public string Format { get => (string)ViewState["Format"]; set => ViewState["Format"] = value; }
        public string TargetControlID { get => (string)ViewState["TargetControlID"]; set => ViewState["TargetControlID"] = value; }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute("data-targetcontrolid", TargetControlID ?? "");
            w.AddAttribute("data-format", Format ?? "");
            w.RenderBeginTag(HtmlTextWriterTag.Span);
            w.RenderEndTag();
        }
    }
}
