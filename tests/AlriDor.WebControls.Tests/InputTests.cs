using System.Text.RegularExpressions;
using Xunit;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Inputs that remember the user's choice (jobs 11-16).</summary>
    public class InputTests
    {
        private static bool Checked(string html, string id) =>
            Regex.IsMatch(html, "<input[^>]*name=\"[^\"]*" + id + "\"[^>]*checked");

        [Fact]
        public void ToggleButtonStateIsSavedAndRestoredOnTheNextFirstVisit()
        {
            var b = new Browser();
            b.Get("Inputs.aspx?user=11");
            Assert.False(Checked(b.Html, "tog"));
            b.Post("", "", (b.Field("tog"), "on"));
            Assert.Equal("True", Browser.Db("SELECT hodnota FROM uzivatelske_nastaveni WHERE os_cislo = 11 AND klic = 'tog'"));
            Assert.True(Checked(new Browser().Get("Inputs.aspx?user=11"), "tog"));
            Assert.False(Checked(new Browser().Get("Inputs.aspx?user=12"), "tog"));
        }
    }
}
