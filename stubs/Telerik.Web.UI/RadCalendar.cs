// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadCalendarDay
    {
        public DateTime Date { get; set; }
        public string ToolTip { get; set; }
    }

    /// <summary>Keeps the marked days; renders them as spans with their tooltips.</summary>
    public class RadCalendar : WebControl
    {
        public RadCalendar() : base(HtmlTextWriterTag.Div) { }

        public List<RadCalendarDay> SpecialDays { get; } = new List<RadCalendarDay>();

        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (RadCalendarDay d in SpecialDays)
            {
                w.AddAttribute("title", d.ToolTip);
                w.AddAttribute("data-date", d.Date.ToString("yyyy-MM-dd"));
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.Write(d.Date.Day);
                w.RenderEndTag();
            }
        }
    }
}
