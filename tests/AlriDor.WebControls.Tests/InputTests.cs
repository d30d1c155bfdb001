/*
 * Tests render Inputs.aspx and check controls that keep the user's choice. A post stores a value
 * in uzivatelske_nastaveni under the user number and a key, and a new Browser's first visit must
 * render that value again. Further tests cover buttons with confirmation and notices, session
 * flags, and values assigned before data binding. Checked finds whether an input with a given name
 * is rendered as checked.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Inputs that remember the user's choice.</summary>
    public class InputTests
    {
        /// <summary>
        /// The id is inserted into the pattern unescaped, so callers escape `$` themselves
        /// (cbl2\\$0). Because the pattern ends at the id and then a quote, it matches any name
        /// that ends with that id.
        /// </summary>
        private static bool Checked(string html, string id) =>
            Regex.IsMatch(html, "<input[^>]*name=\"[^\"]*" + id + "\"[^>]*checked");

        [Fact]
        public void ToggleButtonStateIsSavedAndRestoredOnTheNextFirstVisit()
        {
            var b = new Browser();
            b.Get("Inputs.aspx?user=11");
            Assert.False(Checked(b.Html, "tog"));
            // Field looks up the posted name of the toggle, which may differ from its id.
            b.Post("", "", (b.Field("tog"), "on"));
            Assert.Equal("True", Browser.Db("SELECT hodnota FROM uzivatelske_nastaveni WHERE os_cislo = 11 AND klic = 'tog'"));
            Assert.True(Checked(new Browser().Get("Inputs.aspx?user=11"), "tog"));
            // The stored value belongs to user 11 only, so user 12 still sees the toggle
            // unchecked.
            Assert.False(Checked(new Browser().Get("Inputs.aspx?user=12"), "tog"));
        }

        [Fact]
        public void ButtonShowsConfirmScalesItsImageAndNotifiesAfterAValidClick()
        {
            var b = new Browser();
            b.Get("Inputs.aspx?user=13");
            Assert.Contains("data-confirmtext=\"Opravdu?\" data-confirmtitle=\"Pozor\"", b.Html);
            Assert.Contains("background-size:contain", b.Html);
            b.Post("save");
            Assert.Contains("KSMaster.NotifikaceInfo(\"Záznam byl uložen\")", b.Html);
            // With req=1 the page has a failing required check, so save must not notify, while
            // save2 on the same page still does.
            b.Get("Inputs.aspx?user=13&req=1");
            b.Post("save");
            Assert.DoesNotContain("KSMaster.NotifikaceInfo(\"", b.Html);
            Assert.Contains("KSMaster.NotifikaceInfo(\"Záznam byl uložen\")", b.Post("save2"));
        }

        // Each button calls a client function of its own. The apostrophe is escaped.
        [Fact]
        public void TwoNotifyingButtonsEachCallTheirOwnClientFunction()
        {
            string html = new Browser().Get("Inputs.aspx?user=13");
            foreach (var (id, text) in new[] { ("conf", "Hotovo"), ("conf2", "Jinak\\u0027s") })
            {
                Assert.Contains("function _notifikace" + id + "(sender, args){KSMaster.NotifikaceInfo('" + text + "');}", html);
                Assert.Contains("add_clicked(_notifikace" + id + ")", html);
            }
        }

        [Fact]
        public void SessionFlagButtonsShowAndSetTheFlags()
        {
            var b = new Browser();
            b.Get("Inputs.aspx?user=14");
            Assert.Contains("bezMes=False;primi=False", b.Html);
            // Both flags are posted at once, and the page then prints their new values.
            b.Post("", "", ("bezmes", "on"), ("primi", "on"));
            Assert.Contains("bezMes=True;primi=True", b.Html);
            b.Get("Inputs.aspx?user=14");
            // A later GET in the same Browser shows both checkboxes still checked.
            Assert.True(Checked(b.Html, "bezmes") && Checked(b.Html, "primi"));
        }

        [Theory]
        [InlineData(15, "chk", "on", "chk", "True", "name=\"chk\" checked")]
        [InlineData(16, "combo", "b", "combo", "b", "value=\"b\" selected")]
        [InlineData(17, "ddl", "b", "ddl", "b", "selected=\"selected\" value=\"b\"")]
        [InlineData(18, "cbl$1", "b", "cbl_b", "True", "name=\"cbl$1\" checked")]
        public void ChoiceIsSavedAndRestoredOnTheNextFirstVisit(int user, string field, string value, string key, string stored, string restored)
        {
            object Stored() => Browser.Db("SELECT hodnota FROM uzivatelske_nastaveni WHERE os_cislo = @p0 AND klic = @p1", (decimal)user, key);
            var b = new Browser();
            string page = "Inputs.aspx?user=" + user;
            Assert.DoesNotContain(restored, b.Get(page));
            // A postback without a change must store nothing.
            b.Post();
            Assert.Null(Stored());
            b.Post("", "", (field, value));
            Assert.Equal(stored, Stored());
            Assert.Contains(restored, new Browser().Get(page));
        }

        [Fact]
        public void ValuesSetBeforeBindingAreAppliedAfterIt()
        {
            string html = new Browser().Get("Inputs.aspx?user=19");
            string Select(string name) => Regex.Match(html, "name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;
            // cbx1's first option x is selected even though the value was set before binding.
            Assert.Matches("^[^>]*>\\s*<option value=\"x\" selected", Select("cbx1"));
            // cbx2 gets a selected empty option first, and exactly one option is selected in it.
            Assert.Matches("^[^>]*>\\s*<option value=\"\" selected=\"selected\">\\s*</option>\\s*<option value=\"\">", Select("cbx2"));
            Assert.Single(Regex.Matches(Select("cbx2"), " selected="));
            Assert.False(Checked(html, "cbl2\\$0"));
            // In cbl2 only the second and third items are checked.
            Assert.True(Checked(html, "cbl2\\$1") && Checked(html, "cbl2\\$2"));
            // The bound number is shown with a decimal comma.
            Assert.Contains(">11,2<", html);
        }
    }
}
