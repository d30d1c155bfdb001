/*
 * Tests cover Others.aspx and the library's static helpers. Page tests check shared length
 * validator functions, the fallback image, the progress panel, the employee search and the
 * one-time registration of scripts and styles with a version query, also on asynchronous
 * postbacks. The helper tests call TRegisteredScripts, Parameter.GetValue and the internal
 * FilteredDataSetHelper directly, the last one through reflection. The employee search test writes
 * its own rows into pracovnici within a fixed range of numbers, deleting that range first.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Validator, image, progress panel, employee search and the static helpers.</summary>
    public class OtherTests
    {
        [Fact]
        public void MaxLengthValidatorsShareOneClientFunctionPerLimit()
        {
            string html = new Browser().Get("Others.aspx");
            // Two validators with a limit of 5 must share a single function definition, while the
            // limit of 10 gets its own.
            Assert.Single(Regex.Matches(html, Regex.Escape("function validateLength5(oSrc, args) { args.IsValid = (args.Value.length <= 5); }")).Cast<Match>());
            Assert.Contains("v2.clientvalidationfunction = \"validateLength5\"", html);
            Assert.Contains("function validateLength10(", html);
        }

        [Fact]
        public void DataThatIsNoImageShowsTheNoImagePicture()
        {
            // The expected data URI is built from the picture file copied to the test output
            // directory.
            string png = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Site/ImagesN/noImage.png")));
            Assert.Contains("<img src=\"data:image/png;base64," + png + "\"", new Browser().Get("Others.aspx"));
        }

        [Fact]
        public void ProgressPanelHasTenCellsDrivenByItsScript()
        {
            string html = new Browser().Get("Others.aspx");
            // Each of the ten cells must be looked up by id in the panel's script.
            var ids = Regex.Matches(html, "<td id=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(10, ids.Count);
            Assert.All(ids, id => Assert.Contains("=document.getElementById('" + id + "');", html));
            // The script uses \r line breaks and steps every 50 ms until ProgressEnd clears the
            // interval.
            Assert.Contains("function ProgressStart(){\r\tProgressCasovac=window.setInterval(ProgressNext, 50);\r}\rfunction ProgressEnd(){\r\twindow.clearInterval(ProgressCasovac);", html);
        }

        [Fact]
        public void EmployeeSearchListsHitsAndChoosesTheOneHitOrTheSelectedRow()
        {
            Browser.Db("DELETE FROM pracovnici WHERE os_cislo BETWEEN 9100 AND 9199");
            // Employee 9101 has an end date of yesterday and 9102 has none; only 9101's row is
            // later shown in red.
            Browser.Db("INSERT INTO pracovnici VALUES (9101, 'Zkoušková', 'Eva', 'S1', @p0, @p1), (9102, 'Zkouškový', 'Jan', 'S1', @p0, NULL)",
                new DateTime(2020, 1, 1), DateTime.Today.AddDays(-1));
            string Row(string html, string osCislo) => Regex.Split(html, "<tr").First(r => r.Contains(">" + osCislo + "<"));
            const string Hide = "avce_zobr=false;";
            // generate_series bounds are inclusive, so 31 rows are inserted (9110 to 9140).
            Browser.Db("INSERT INTO pracovnici SELECT 9110 + g, 'Pagová', 'E', 'S1', @p0, NULL FROM generate_series(0, 30) g", new DateTime(2020, 1, 1));
            var b = new Browser();
            // The uppercase query still finds the names, and the first response holds 30 matches
            // of the 31 rows.
            Assert.Equal(30, Regex.Matches(b.Get("Others.aspx?q=PAGOV"), "Pagov").Count);
            // Paging the hit list must keep the list visible, and a later plain postback must
            // leave nothing chosen.
            b.Post("zam$grid_search_zam", "Page$2");
            Assert.DoesNotContain(Hide, b.Html);
            Assert.Contains("<span id=\"vybrany\"></span>", b.Post());
            b.Get("Others.aspx");
            // A GET without a query shows none of the test rows.
            Assert.DoesNotContain("Zkouškov", b.Html);
            b.Post("", "", ("q", "ZKOUŠK"), ("hledej", ""));
            Assert.Contains("Red", Row(b.Html, "9101"));
            Assert.DoesNotContain("Red", Row(b.Html, "9102"));
            Assert.DoesNotContain(Hide, b.Html);
            // The .x and .y fields are how a browser posts a click on an image button; this click
            // hides the list.
            b.Post("", "", ("zam$ctl02.x", "1"), ("zam$ctl02.y", "1"));
            Assert.Contains(Hide, b.Html);
            // Posting the row's own button name chooses 9102 from the list.
            b.Post("", "", (Regex.Match(Row(b.Html, "9102"), "name=\"([^\"]+)\"").Groups[1].Value, ""));
            Assert.Contains("<span id=\"vybrany\">9102</span>", b.Html);
            Assert.Contains(Hide, b.Html);
            // A query that matches exactly one employee chooses it at once, and no other hit is
            // listed.
            b.Post("", "", ("q", "9101"), ("hledej", ""));
            Assert.Contains("<span id=\"vybrany\">9101</span>", b.Html);
            Assert.DoesNotContain(">9102<", b.Html);
        }

        [Fact]
        public void ScriptsAndStylesAreRegisteredOnceWithTheVersion()
        {
            string html = new Browser().Get("Others.aspx");
            Assert.Single(Regex.Matches(html, "a\\.js").Cast<Match>());
            // The script and the stylesheet each appear once, with the same version query; the
            // link sits just before the end of head.
            Assert.Contains("<script src=\"/a.js?v=31298\"", html);
            Assert.Single(Regex.Matches(html, "a\\.css").Cast<Match>());
            Assert.Contains("<link href=\"/a.css?v=31298\" rel=\"stylesheet\" type=\"text/css\" /></head>", html);
        }

        [Fact]
        public void AnAsyncPostBackSkipsScriptsAndAddsStylesClientSide()
        {
            var b = new Browser();
            b.Get("Others.aspx");
            // The sm field names the update panel and the trigger. The async response must carry
            // no script tag and no link, only one client-side statement that adds the stylesheet.
            b.Async = true;
            b.Post("", "", ("sm", "up|hledej"), ("hledej", ""));
            Assert.Contains("|updatePanel|up|", b.Html);
            Assert.DoesNotContain("a.js", b.Html);
            Assert.Single(Regex.Matches(b.Html, Regex.Escape("var href = '/a.css?v=31298';")).Cast<Match>());
            Assert.DoesNotContain("<link", b.Html);
        }

        [Fact]
        public void ScriptRegistrationChecksItsArguments()
        {
            // A blank URL counts as missing, and each check reports the offending parameter by
            // name.
            Assert.Equal("url", Assert.Throws<ArgumentNullException>(() => TRegisteredScripts.AddScriptToPage(new Page(), " ", "k")).ParamName);
            Assert.Equal("page", Assert.Throws<ArgumentNullException>(() => TRegisteredScripts.AddCssStyleToPage(null, "~/a.css")).ParamName);
            Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => TRegisteredScripts.AddScriptToPageResource(new Page(), "r", null)).ParamName);
            Assert.Equal("control", Assert.Throws<ArgumentNullException>(() => TRegisteredScripts.AddScriptToPageResource((Control)null, "r", "k")).ParamName);
            Assert.Equal("type", Assert.Throws<ArgumentNullException>(() => TRegisteredScripts.AddCssStyleToPageResource(new Page(), null, "r")).ParamName);
        }

        [Fact]
        public void ParameterGetValueConvertsByTypeOrDbType()
        {
            Assert.Equal(42, new Parameter("p", TypeCode.Int32).GetValue("42", false));
            // An empty string falls back to the default 7, and with no default it becomes null.
            Assert.Equal(7, new Parameter("p", TypeCode.Int32, "7").GetValue("", false));
            Assert.Null(new Parameter("p", TypeCode.Int32).GetValue("", false));
            // With ConvertEmptyStringToNull off, a null value yields the empty default rather than
            // null.
            Assert.Equal("", new Parameter("p", TypeCode.String, "") { ConvertEmptyStringToNull = false }.GetValue(null, false));
            // TypeCode.DBNull gives DBNull whatever the value and default are.
            Assert.Equal(DBNull.Value, new Parameter("p", TypeCode.DBNull, "7").GetValue("1", false));
            Assert.Equal(5L, new Parameter("p", DbType.Int64).GetValue("5", false));
            Assert.Equal(new TimeSpan(1, 30, 0), new Parameter("p", DbType.Time).GetValue("01:30:00", false));
            Assert.Equal(new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), new Parameter("p", DbType.Guid).GetValue("0f8fad5b-d9cb-469f-a165-70867728950e", false));
            Assert.Equal(new DateTimeOffset(2024, 3, 5, 10, 0, 0, TimeSpan.FromHours(1)), new Parameter("p", DbType.DateTimeOffset).GetValue("2024-03-05T10:00:00+01:00", false));
            Assert.Null(new Parameter("p", DbType.Guid).GetValue(null, false));
        }

        [Fact]
        public void FilteredDataSetHelperSortsAndFiltersUnlessAParameterIsNull()
        {
            var table = new DataTable();
            table.Columns.Add("n", typeof(int));
            foreach (int n in new[] { 1, 3, 2 }) table.Rows.Add(n);
            // The helper is not public, so its type and methods are reached by reflection.
            Type helper = typeof(TRadGrid).Assembly.GetType("AlriDor.WebControls.FilteredDataSetHelper");
            DataView View(object value) => (DataView)helper.GetMethod("CreateFilteredDataView")
                .Invoke(null, new object[] { table, "n DESC", "n > {0}", new Hashtable { ["n"] = value } });
            // The value 1 gives the filter n > 1, which leaves 3 and 2 in descending order.
            Assert.Equal(new[] { 3, 2 }, View(1).Cast<DataRowView>().Select(r => (int)r["n"]));
            // A null parameter drops the filter, so all three rows remain.
            Assert.Equal(3, View(null).Count);
            var set = new DataSet();
            set.Tables.Add(table);
            // With a null table name, GetDataTable returns the set's table as the same instance.
            Assert.Same(table, helper.GetMethod("GetDataTable").Invoke(null, new object[] { null, set }));
        }
    }
}
