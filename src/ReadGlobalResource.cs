using System.Text.RegularExpressions;
using System.Web;

namespace AlriDor.Obecne
{
    /// <summary>
    /// Překlad textů: každé "[%klíč%]" nahradí globální resource aplikace (App_GlobalResources/Texty.resx)
    /// pro aktuální UI kulturu, jinak samotný klíč.
    /// </summary>
    public static class ReadGlobalResource
    {
        public const string TridaResource = "Texty";

        public static string ZmenaTextu(string text)
        {
            return text == null ? null : Regex.Replace(text, @"\[%(.*?)%\]", m => Preklad(m.Groups[1].Value));
        }

        private static string Preklad(string klic)
        {
            try
            {
                return HttpContext.GetGlobalResourceObject(TridaResource, klic) as string ?? klic;
            }
            catch
            {
                return klic;
            }
        }
    }
}
