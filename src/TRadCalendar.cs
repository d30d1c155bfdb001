/*
 * A RadCalendar that, outside design mode, fills itself at construction with the special days from
 * PlanovaciKalendar. The range runs from five years before today to five years after it. The
 * OnInit and OnPreRender overrides only call the base.
 */
using AlriDor.Dochazka;
using Telerik.Web.UI;
using System;

namespace AlriDor.WebControls
{
    public class TRadCalendar : RadCalendar
    {
        public TRadCalendar()
        {
            if (!Globals.IsDesignMode)
            {
                // The window is computed from the current date each time a calendar is
                // constructed.
                DateTime odDate = DateTime.Now.Date.AddYears(-5);
                DateTime doDate = DateTime.Now.Date.AddYears(5);
                PlanovaciKalendar planKalendar = new PlanovaciKalendar(odDate);
                planKalendar.VzlozSpecalniDnyDoKalendare(this, odDate, doDate);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }
    }
}
