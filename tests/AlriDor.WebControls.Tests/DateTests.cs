/*
 * Tests exercise the date controls on Dates.aspx: single pickers, pickers linked to a grid, the
 * two-picker interval, the holiday calendar and the calendar extender. Values are posted as form
 * fields, and the tests check three things: the datumOd/datumDo attributes the grid renders, the
 * JSON grid setting stored for the user, and the value a fresh Browser sees on its next visit.
 * Each test uses its own user number, because settings are keyed by user and page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Date pickers, interval, calendar and calendar extender.</summary>
    public class DateTests
    {
        /// <summary>
        /// Day and month have no leading zeros, and the invariant culture keeps the separators as
        /// dots on any machine (5 March 2024 → 5.3.2024).
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("d.M.yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Escaping is needed because names such as iv$PickerOd contain `$`, which is a regex
        /// anchor.
        /// </summary>
        private static string Value(string html, string name) =>
            Regex.Match(html, "name=\"" + Regex.Escape(name) + "\" value=\"([^\"]*)\"").Groups[1].Value;

        /// <summary>
        /// The key joins user number, page path and setting name, for example
        /// 31;~/Dates.aspx;grid_setting.
        /// </summary>
        private static string Setting(int user) =>
            (string)Browser.Db("SELECT hodnota FROM nastaveni_gridu WHERE klic = @p0", user + ";~/Dates.aspx;grid_setting");

        [Fact]
        public void PickerShowsItsFormatClampsToMinAndMaxAndRequiresADate()
        {
            var b = new Browser();
            b.Get("Dates.aspx?user=30");
            // This picker shows its value in the ISO year-month-day form rather than the Czech
            // short date.
            Assert.Equal("2024-03-05", Value(b.Html, "pickerEn"));
            // Singleline lets `.*?` cross lines, and the lazy match stops at the first closing div
            // after the calendar.
            Assert.Contains("title=\"Štědrý den\"", Regex.Match(b.Html, "id=\"plain_calendar\".*?</div>", RegexOptions.Singleline).Value);
            // Clicking the check button with the required picker left empty must show the
            // validator text.
            b.Post("", "", ("check", "OK"));
            Assert.Matches("id=\"plain_plain_validator\" style=\"color:Red;\">\\[%Povinná položka%\\]<", b.Html);
            // Pairs of posted and shown values: leading zeros are dropped, 1900 lies below the
            // minimum and becomes 1.1.1960, and 2099 lies above the maximum and becomes
            // 31.12.2030.
            foreach (var (posted, shown) in new[] { ("05.03.2024", "5.3.2024"), ("1.1.1900", "1.1.1960"), ("1.1.2099", "31.12.2030") })
            {
                b.Post("", "", ("plain", posted));
                Assert.Equal(shown, Value(b.Html, "plain"));
            }
        }

        [Fact]
        public void LinkedPickerSetsTheGridDateWhichIsSavedAndReadOnTheNextVisit()
        {
            var b = new Browser();
            b.Get("Dates.aspx?user=31");
            b.Post("", "", ("linked", "5.3.2024"));
            // A single linked picker sets both grid bounds to the same day.
            Assert.Contains("datumOd=\"2024-03-05\" datumDo=\"2024-03-05\"", b.Html);
            Assert.Contains("\"SelectedDatumOd\":\"2024-03-05", Setting(31));
            // A new Browser starts a fresh session, so the value can only come from the stored
            // setting.
            Assert.Equal("5.3.2024", Value(new Browser().Get("Dates.aspx?user=31"), "linked"));
            b.Post("", "", ("linked", ""));
            // Clearing the picker empties both bounds.
            Assert.Contains("datumOd=\"\" datumDo=\"\"", b.Html);
        }

        // The unlinked picker "plain" renders first; each picker linked to a grid still gets a script of
        // its own.
        [Fact]
        public void EachGridLinkedPickerGetsItsOwnScript()
        {
            string html = new Browser().Get("Dates.aspx?user=32");
            foreach (var (picker, grid) in new[] { ("linked", "grid"), ("linked2", "grid2") })
            {
                Assert.Contains("function TRadDatePickerSelected" + picker + "() {\nvar grid_id = '" + grid + "';\nvar Picker = $find('" + picker + "');", html);
                // With no saved setting, each linked picker starts at today and names its own
                // change handler.
                Assert.Contains("name=\"" + picker + "\" value=\"" + Today + "\" data-onvaluechanged=\"TRadDatePickerSelected" + picker + "\"", html);
            }
        }

        [Fact]
        public void IntervalShowsTodayInReadOnlyPickersAndSavesTheLinkedGridsRange()
        {
            var b = new Browser();
            b.Get("Dates.aspx?user=33");
            // Both interval pickers are read-only text inputs that start at today. The unlinked
            // interval "iv" has grid_id undefined in its script, while "ivg" names its grid.
            Assert.Matches("\\[%Od%\\]:</span></td><td><span data-ondateselected=\"iv_OnDateSelected\"[^>]*><input type=\"text\" name=\"iv\\$PickerOd\" value=\"" + Today + "\" readonly", b.Html);
            Assert.Contains("[%Do%]:</span></td><td><span data-ondateselected=\"iv_OnDateSelected\"", b.Html);
            Assert.Contains("function iv_OnDateSelected(sender, eventArgs) {\nvar grid_id = undefined;\nvar datePicker_od = $find('iv_PickerOd');\nvar datePicker_do = $find('iv_PickerDo');", b.Html);
            Assert.Contains("function ivg_OnDateSelected(sender, eventArgs) {\nvar grid_id = 'grid';\n", b.Html);
            // The bounds are posted one at a time. The second post must keep the first, so both
            // end up in the grid and in the setting.
            b.Post("", "", ("ivg$PickerOd", "1.3.2024"));
            b.Post("", "", ("ivg$PickerDo", "20.3.2024"));
            Assert.Contains("datumOd=\"2024-03-01\" datumDo=\"2024-03-20\"", b.Html);
            // The setting stores full ISO timestamps at midnight.
            Assert.Contains("\"SelectedDatumOd\":\"2024-03-01T00:00:00\",\"SelectedDatumDo\":\"2024-03-20", Setting(33));
            Assert.Equal("20.3.2024", Value(new Browser().Get("Dates.aspx?user=33"), "ivg$PickerDo"));
            // Clearing only the lower bound leaves the upper bound in place.
            b.Post("", "", ("ivg$PickerOd", ""));
            Assert.Contains("datumOd=\"\" datumDo=\"2024-03-20\"", b.Html);
        }

        // The interval raises SelectedDateChanged for the page to subscribe to.
        [Fact]
        public void IntervalTellsThePageWhenADateChanges()
        {
            var b = new Browser();
            b.Get("Dates.aspx?user=34");
            b.Post("", "", ("iv$PickerDo", "20.3.2024"));
            // The page's handler writes the new date into the changed span.
            Assert.Contains("<span id=\"changed\">20.3.2024</span>", b.Html);
        }

        [Fact]
        public void CalendarMarksHolidays()
        {
            string html = Regex.Match(new Browser().Get("Dates.aspx?user=35"), "<div id=\"cal\">.*?</div>", RegexOptions.Singleline).Value;
            Assert.Contains("title=\"Den vzniku samostatného československého státu\" data-date=\"" + DateTime.Today.Year + "-10-28\"", html);
            // Every Easter Monday title in the calendar is parsed from its ISO data-date
            // attribute.
            var easterMondays = Regex.Matches(html, "title=\"Velikonoční pondělí\" data-date=\"([^\"]+)\"").Cast<Match>().Select(m => DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
            Assert.Equal(10, easterMondays.Count);
            // Ten such dates are expected, and each must fall on a Monday in March or April.
            Assert.All(easterMondays, d => Assert.True(d.DayOfWeek == DayOfWeek.Monday && d.Month >= 3 && d.Month <= 4));
        }

        [Fact]
        public void CalendarExtenderTakesTheFormatSettingOrTheCulturesPattern()
        {
            string html = new Browser().Get("Dates.aspx?user=35");
            // The extender without a format setting takes the cs-CZ short date pattern. The second
            // extender uses its own yyyy-MM-dd setting and has an empty target.
            Assert.Contains("data-targetcontrolid=\"tb\" data-format=\"" + CultureInfo.GetCultureInfo("cs-CZ").DateTimeFormat.ShortDatePattern + "\"", html);
            Assert.Contains("data-targetcontrolid=\"\" data-format=\"yyyy-MM-dd\"", html);
        }
    }
}
