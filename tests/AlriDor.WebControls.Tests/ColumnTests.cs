/*
 * Tests render Grid.aspx and GridCas.aspx through a Browser and check the HTML of individual grid
 * columns: the MES icon column with its toggle filter, the photo column, the button column and the
 * time column. GridTests.Grid1 cuts the page down to the first grid, and Names reads the first
 * cell of each data row, so row order can be compared after a filter, sort or grouping.
 * GridCasTests writes the ZobrazeníČasu parameter row before rendering and deletes it in a finally
 * block, so the display mode never leaks into other tests.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Grid columns on Site/Grid.aspx.</summary>
    public class ColumnTests
    {
        [Fact]
        public void MesColumnShowsIconsAndFiltersWithTheToggle()
        {
            var b = new Browser();
            string g = GridTests.Grid1(b.Get("Grid.aspx?user=121&clone=1"));
            Assert.Contains("<span id=\"found\">je_mes</span>", b.Html);
            // Without Singleline, `.` does not match a newline, so the name cell and its icon
            // attributes must appear on the same line of the output for this to pass.
            Assert.Matches("<td>Novák</td>.*title=\"Je v mimoevidenčním stavu\" class=\"fi fi-delete-user\"", g);
            Assert.Matches("<td>Dvořák</td>.*title=\"Je v mimoevidenčním stavu některým pracovním poměrem\" class=\"fi fi-chart-pie-alt\"", g);
            Assert.Matches("<td>Černý</td>.*class=\"fi fi-delete-user\"", g);
            // A row without an MES state still gets an empty icon span followed by a non-breaking
            // space.
            Assert.Matches("<td>Svoboda</td>.*<span id=\"grid_ctl00_i5_iconmes_2\"></span>&nbsp;", g);
            Assert.Contains("$find(&quot;grid_ctl00_i2_RTB_mes_f&quot;).get_selectedToggleState().get_value();$find(&quot;grid_ctl00&quot;).filter(&quot;mes&quot;, &quot;0&quot;, toggleState);", g);
            Assert.Contains("e.get_dataItem()[\\u0027je_mes\\u0027]", g);
            // The command argument has three fields separated by "|?": the column, the value 0 and
            // the GreaterThan function. Only rows whose MES is above zero remain, and they keep
            // the grid's order.
            g = GridTests.Grid1(b.Post("grid", "Filter;mes|?0|?GreaterThan"));
            Assert.Equal(new[] { "Novák", "Dvořák", "Černý" }, Names(g));
            Assert.Contains("title=\"Jen mimo evidenci\"", g);
            Assert.Contains("<option value=\"GreaterThan\" class=\"fi fi-delete-user\" selected=\"selected\">", g);
            Assert.Contains("class=\"t-button rgActionButton rgFilter rgFiltered\"", g);
            g = GridTests.Grid1(b.Post("grid", "GroupByColumn;mes"));
            // Newlines are removed so that `.*` can reach across group header rows. The headers
            // must come in ascending order: 0,5, then 1, then 2, each followed by its member row.
            Assert.Matches("MES: 0,5</td>.*Dvořák.*MES: 1</td>.*Novák.*MES: 2</td>.*Černý", g.Replace("\n", ""));
        }

        [Fact]
        public void PhotoColumnShowsThePhotoForAPositiveNumberElseTheDot()
        {
            string g = GridTests.Grid1(new Browser().Get("Grid.aspx?user=122"));
            Assert.Contains("<img src=\"Obecne/EmployeePhoto.aspx?os_cislo=5&amp;maxHeight=34&amp;maxWidth=34\" />", g);
            // A row with no positive number gets the transparent dot instead of a photo URL.
            Assert.Matches("<td>Černý</td>.*<img src=\"Images/TransparentDot.png\" />", g);
        }

        [Fact]
        public void ButtonColumnFiltersByItsDataFieldAndSortsBySortExpression()
        {
            var b = new Browser();
            b.Get("Grid.aspx?user=123");
            // Sorting on the button column orders rows ascending by the first cell, which here is
            // the name shown.
            Assert.Equal(new[] { "Adam", "Černý", "Dvořák", "Novák", "Svoboda" }, Names(GridTests.Grid1(b.Post("grid", "Sort;Detail"))));
            // The filter box is found by its inline script, which names the column as 'Detail'
            // with HTML-encoded quotes.
            string box = Regex.Match(b.Html, "<input[^>]*&#39;Detail&#39;[^>]*>").Value;
            Assert.Contains("class=\"rgFilterBox\"", box);
            // The input's name is read from the rendered page, so the post uses whatever unique
            // name the grid generated for the box.
            string name = Regex.Match(box, "name=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal(new[] { "Dvořák" }, Names(GridTests.Grid1(b.Post("grid", "Filter;Detail", (name, "Dvo")))));
            // After filtering, the box must still show the typed text.
            Assert.Contains("value=\"Dvo\"", Regex.Match(b.Html, "<input[^>]*&#39;Detail&#39;[^>]*>").Value);
        }

        private static string[] Names(string g)
        {
            // Group 1 is the optional "Alt", so group 2 holds the first cell's text. Only rows
            // with class rgRow or rgAltRow are counted, so header, footer and group rows are
            // skipped.
            var m = Regex.Matches(g, "class=\"rg(Alt)?Row\">\\s*<td>([^<]*)</td>");
            var names = new string[m.Count];
            for (int i = 0; i < m.Count; i++) names[i] = m[i].Groups[2].Value;
            return names;
        }
    }

    /// <summary>GridCasColumn; the only tests that set the parameter ZobrazeníČasu.</summary>
    public class GridCasTests
    {
        /// <summary>
        /// With "h" the cell shows hours:minutes (135 minutes → 2:15, filter 95 → 1:35). With an
        /// empty mode it shows decimal hours with a comma (135/60 = 2,25; 95/60 = 1,583… → 1,58).
        /// </summary>
        [Theory]
        [InlineData("h", "2:15", "1:35")]
        [InlineData("", "2,25", "1,58")]
        public void MinutesAndATypedFilterAreShownInTheColumnsForm(string mode, string cell, string filter)
        {
            // The upsert overwrites a row left behind by an earlier run, so the mode is always the
            // one under test.
            Browser.Db("INSERT INTO parametry VALUES ('ZobrazeníČasu', @p0) ON CONFLICT (nazev) DO UPDATE SET hodnota = @p0", mode);
            try
            {
                var b = new Browser();
                Assert.Contains(">" + cell + "</span>", b.Get("GridCas.aspx"));
                foreach (var (grid, column) in new[] { ("grid", "minuty"), ("grid2", "cas2") })
                {
                    // Each grid gets its own command handler function, named after the grid id and
                    // listing that grid's time column in a Set.
                    Assert.Matches("function grid_CasOnCommand" + grid + "\\(sender, args\\) {[^}]*const c = new Set\\(\\['" + column + "'\\]\\);", b.Html);
                    // The handler is attached only when the grid has no command handler yet, so a
                    // repeated script run does not add it twice.
                    Assert.Contains("$find('" + grid + "');if (grid) {var events = grid.get_events()._list;if (!events || !events.command) {grid.add_command(grid_CasOnCommand" + grid + ");", b.Html);
                }
                // The filter value is given in minutes (95) with EqualTo. The page must show it
                // back in the column's form, and the row with 135 minutes must be gone.
                b.Post("grid", "Filter;minuty|?95|?EqualTo");
                Assert.Contains("value=\"" + filter + "\"", b.Html);
                Assert.DoesNotContain(cell, b.Html);
                // A plain postback without a command must keep the filter box in the column's
                // form.
                Assert.Contains("value=\"" + filter + "\"", b.Post());
            }
            finally
            {
                // Removing the row restores the default display for all other tests.
                Browser.Db("DELETE FROM parametry WHERE nazev = 'ZobrazeníČasu'");
            }
        }
    }
}
