using System.Web;
using AlriDor.Funkce;

namespace AlriDor
{
    /// <summary>
    /// Globální hodnoty aplikace: příznaky a os. číslo přihlášeného uživatele v session, verze.
    /// </summary>
    public static class Globals
    {
        /// <summary>True bez HttpContextu (designér, kontrolka mimo požadavek).</summary>
        public static bool IsDesignMode => HttpContext.Current == null;

        /// <summary>Vyjmout zaměstnance v mimoevidenčním stavu.</summary>
        public static bool VyjmoutMimoevStav
        {
            get { return Cti("VyjmoutMimoevStav", false); }
            set { Uloz("VyjmoutMimoevStav", value); }
        }

        /// <summary>Zobrazit jen přímé podřízené.</summary>
        public static bool JenPrimiPodrizeni
        {
            get { return Cti("JenPrimiPodrizeni", false); }
            set { Uloz("JenPrimiPodrizeni", value); }
        }

        /// <summary>Osobní číslo přihlášeného uživatele (0, není-li nastaveno).</summary>
        public static decimal OsCisloAktUser
        {
            get { return Cti("OsCisloAktUser", 0m); }
            set { Uloz("OsCisloAktUser", value); }
        }

        /// <summary>Verze aplikace z appSettings "Verze".</summary>
        public static string Verze => AppConfiguration.GetAppSetting<string>("Verze", null);

        private static T Cti<T>(string klic, T vychozi)
        {
            object o = HttpContext.Current?.Session?[klic];
            return o == null ? vychozi : (T)o;
        }

        private static void Uloz(string klic, object hodnota)
        {
            HttpContext.Current.Session[klic] = hodnota;
        }
    }
}
