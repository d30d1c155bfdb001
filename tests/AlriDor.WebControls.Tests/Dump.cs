using Xunit;
namespace AlriDor.WebControls.Tests { public class Dump { [Fact] public void D() { var b = new Browser(); try { b.Get(System.Environment.GetEnvironmentVariable("PAGE") ?? "Inputs.aspx"); } catch (System.Exception e) { System.IO.File.WriteAllText("/tmp/page.html", e.Message); return; } System.IO.File.WriteAllText("/tmp/page.html", b.Status + "\n" + b.Headers + "\n" + b.Html); } } }
