using AjaxControlToolkit;
using AlriDor.Funkce;
using System;
using System.Globalization;
using System.Threading;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vynucuje základní nastavení každého CalendarExtender.
    /// </summary>
    public class TCalendarExtender : CalendarExtender
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TCalendarExtender"/> class.
        /// </summary>
        public TCalendarExtender()
        {
            // Uses the UI culture of the thread that constructs the control, so the culture has to
            // be set before the page builds its controls.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // An app setting such as "DateFormat_cs-CZ" overrides the culture's short date
            // pattern; an empty value falls back to the culture.
            string setDateFormat= AppConfiguration.GetAppSetting("DateFormat_" + culture.Name,String.Empty);
            if (setDateFormat!=String.Empty) {
                Format = setDateFormat;
            }
            else {
                Format = culture.DateTimeFormat.ShortDatePattern;
            }
        }
    }
}
