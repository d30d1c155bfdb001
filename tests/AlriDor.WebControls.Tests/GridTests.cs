/*
 * Tests drive Grid.aspx, which shows two grids one after the other, through a Browser. They check
 * presets, translated texts, saving and restoring of user grid settings, the edit lock, notices,
 * Excel export and finding a row by key. Grid1 and Grid2 split the page at grid2's opening div so
 * each assertion sees one grid only, and Rows counts its data rows. Settings are stored in
 * nastaveni_gridu under the key "user;~/Grid.aspx;gridId_setting", so each test uses its own user
 * number and reads a first visit with a new Browser.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>TRadGrid on Site/Grid.aspx: "grid" with KSGridType Vse, "grid2" plain.</summary>
    public class GridTests
    {
        /// <summary>
        /// If the page has no grid2 div, IndexOf returns -1, and Substring then throws instead of
        /// returning a slice.
        /// </summary>
        internal static string Grid1(string html) => html.Substring(0, html.IndexOf("<div id=\"grid2\""));
        internal static string Grid2(string html) => html.Substring(html.IndexOf("<div id=\"grid2\""));
        /// <summary>
        /// Both plain and alternate rows are counted, while header, group and footer rows are not.
        /// </summary>
        private static int Rows(string html) => Regex.Matches(html, "class=\"rg(Alt)?Row").Count;

        [Fact]
        public void PresetsConfigureTheGrid()
        {
            string h = new Browser().Get("Grid.aspx?user=101");
            // Each preset leaves a distinct trace: sorting and filter classes, footer, pager, the
            // grid-specific CSS class, today's datumOd, the filter box script and width, and a
            // number formatted with a non-breaking space as the thousands separator.
            foreach (string s in new[] { "class=\"rgSort\"", "rgFilterRow", "rgFooter", "rgPager", "class=\" ksId_grid\"", ".ksId_grid .rgFilterRow",
                "datumOd=\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"", "fireFilterCommand(&#39;grid&#39;,&#39;prijmeni&#39;,&#39;Contains&#39;",
                "class=\"rgFilterBox\" onkeypress=\"return fireFilterCommand(&#39;grid&#39;,&#39;prijmeni&#39;,&#39;Contains&#39;,this, event);\" style=\"width:60px;\"",
                "width:100px;\"><input", "<td align=\"right\">1\u00a0234,50</td>", "KSMaster.autoFitRadGrid" })
                Assert.Contains(s, h);
            Assert.Contains("class=\"rgMasterTable  gridWidth\"", Grid2(h));
            Assert.Contains("class='tiskHide'>.</span>", Grid2(h));
            // A page whose grid2 lacks the required template fails to render, and the exception
            // text holds the HTML-encoded instruction.
            var e = Assert.Throws<InvalidOperationException>(() => new Browser().Get("Grid.aspx?bad=1"));
            Assert.Contains("Vlož do tabulky &#39;grid2&#39; &lt;MasterTableView&gt;&lt;CommandItemTemplate&gt;", e.Message);
        }

        [Fact]
        public void TextsAreTranslatedOrLoseTheirMarkers()
        {
            string h = new Browser().Get("Grid.aspx?user=102");
            foreach (string s in new[] { "<th title=\"Editace není povolena\">Příjmení zaměstnance</th>", "Skupina: 1", ">Smazat</a>",
                "data-confirmtitle=\"Pozor\" onclick=\"if(!confirm(&#39;Opravdu&#39;))", "<span title=\"Tip\">Záznam byl uložen</span>" })
                Assert.Contains(s, Grid2(h));
            Assert.Matches("<th title=\"Mimoevidenční stav\" class=\"ksMES\"[^>]*><a [^>]*>MES</a>", h);
            Assert.Matches("<caption>\\s*Seznam", h);
            // No translation marker "[%" may survive anywhere on the page.
            Assert.DoesNotContain("[%", h);
        }

        [Theory]
        [InlineData(103, "grid", "Filter;prijmeni|?Dvo|?Contains", "value=\"Dvo\"", 1)]
        [InlineData(104, "grid", "ChangePageSize;2", "Page;3", 2)]
        [InlineData(105, "grid", "Sort;castka", "class=\"rgSort rgSortAscending\"", 5)]
        [InlineData(106, "grid", "GroupByColumn;mes", "<td colspan=\"7\">MES: 0,5</td>", 5)]
        [InlineData(112, "grid2", "GroupByColumn;prijmeni", ">Skupina: 0,5; Příjmení zaměstnance: Dvořák</td>", 5)]
        public void ChangeIsSavedAndRestoredOnTheNextFirstVisit(int user, string grid, string command, string restored, int rows)
        {
            // The XOR flips the choice: for "grid", Of gives Grid1 and Of(html, true) gives Grid2;
            // for "grid2" it is the other way round.
            string Of(string html, bool other = false) => grid == "grid" ^ other ? Grid1(html) : Grid2(html);
            var b = new Browser();
            b.Get("Grid.aspx?user=" + user);
            b.Post(grid, command);
            // The setting must exist right after the command, before any second visit reads it.
            Assert.NotNull(Browser.Db("SELECT hodnota FROM nastaveni_gridu WHERE klic = @p0", user + ";~/Grid.aspx;" + grid + "_setting"));
            string h = new Browser().Get("Grid.aspx?user=" + user);
            Assert.Contains(restored, Of(h));
            Assert.Equal(rows, Rows(Of(h)));
            // The other grid is untouched and still shows all 5 rows.
            Assert.Equal(5, Rows(Of(h, true)));
            // User 100 has no saved setting, so the restored trace must be absent for that user.
            Assert.DoesNotContain(restored, Of(new Browser().Get("Grid.aspx?user=100")));
        }

        [Fact]
        public void SaveUserSettingStoresTheGridSettings()
        {
            new Browser().Get("Grid.aspx?user=107&save=1");
            // The saved value is a JSON object, so it starts with a brace.
            Assert.StartsWith("{", (string)Browser.Db("SELECT hodnota FROM nastaveni_gridu WHERE klic = '107;~/Grid.aspx;grid_setting'"));
        }

        [Fact]
        public void EditLockCancelsEditsAndKeepsTheClientCommandHandler()
        {
            var b = new Browser();
            b.Get("Grid.aspx?user=108&lock=1");
            // The lock wraps the page's own command handler: it cancels edit commands first and
            // then still calls the old function.
            Assert.Contains("\"OnCommand\":\"function(sender, args) {var oldFunction = function(sender, args) { onGridCommand(sender, args); };if(", b.Html);
            Assert.Contains("args.set_cancel(true); }oldFunction(sender, args);}\"", b.Html);
            Assert.Contains("\"OnRowDeleting\":\"function(sender, args) {KSMaster.cancelEvent(sender, args);}\"", b.Html);
            Assert.Contains("<button type=\"button\" disabled=\"disabled\">Přidat</button>", b.Html);
            Assert.Contains("<button type=\"button\" disabled=\"disabled\">Uložit</button>", b.Html);
            foreach (string command in new[] { "InitInsert;", "BatchEdit;" })
                Assert.Contains("KSMaster.Alert(\"Editace není povolena\",\"Akce byla přerušena\");", b.Post("grid", command));
        }

        [Theory]
        [InlineData("", "PerformInsert;", "KSMaster.NotifikaceInfo(\"Záznam byl uložen\");")]
        [InlineData("", "Delete;0", "KSMaster.NotifikaceInfo(\"Smazáno\");")]
        [InlineData("&quiet=1", "Update;0", null)]
        public void SaveAndDeleteShowANotice(string query, string command, string notice)
        {
            var b = new Browser();
            b.Get("Grid.aspx?user=109" + query);
            b.Post("grid", command);
            Assert.DoesNotContain("KSMaster.Alert", b.Html);
            // With quiet=1 an update shows no notice; in the other cases the matching notice must
            // appear without any alert.
            if (notice == null) Assert.DoesNotContain("NotifikaceInfo", b.Html);
            else Assert.Contains(notice, b.Html);
        }

        [Fact]
        public void ExcelExportFormatsNumbersAndDates()
        {
            var b = new Browser();
            b.Get("Grid.aspx?user=110");
            string x = b.Post("grid", "ExportToExcel;");
            // The export gives each cell an Excel number format: text for names and dates, a plain
            // integer, and a number with a thousands separator and two decimals.
            Assert.Contains("<td style=\"mso-number-format:@;\">Novák</td><td style=\"mso-number-format:0;\">1</td>"
                + "<td style=\"mso-number-format:\\#\\ \\#\\#0.00;\">1234,5</td><td style=\"mso-number-format:@;\">5.3.2024</td>", x);
        }

        [Theory]
        [InlineData("5", "", "True", "<span>3</span>", "Adam")]
        [InlineData("9", "", "False", "<span>1</span>", "")]
        [InlineData("2", "&stay=1", "True", "<span>1</span>", "Dvořák")]
        [InlineData("5", "&stay=1", "False", "<span>1</span>", "")]
        public void FindRowByKeyValueSelectsTheRowOnItsPage(string key, string stay, string found, string page, string selected)
        {
            // Cases, with at most two rows per page: key 5 is found on page 3 and selected. Key 9
            // is not found, so page 1 shows with no selection. With stay=1 the grid stays on page
            // 1, so key 2 is found there but key 5 is not.
            string h = new Browser().Get("Grid.aspx?user=111&find=" + key + stay);
            Assert.Contains("<span id=\"found\">" + found + "</span>", h);
            Assert.Contains(page, Grid1(h));
            Assert.InRange(Rows(Grid1(h)), 1, 2);
            // The selected row's first cell is empty when nothing is selected.
            Assert.Equal(selected, Regex.Match(h, "rgSelectedRow\">\\s*<td>([^<]*)</td>").Groups[1].Value);
        }
    }
}
