using System.Web;
using System.Web.UI;
using AlriDor.Obecne;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Hlášky a notifikace na stránce (klientské funkce KSMaster.Alert a KSMaster.NotifikaceInfo).
    /// </summary>
    public static class MessageBox
    {
        /// <summary>Zobrazí hlášku s titulkem při dalším vykreslení stránky.</summary>
        public static void Alert(Page page, string text, string title)
        {
            Skript(page, "KSAlert", "KSMaster.Alert(" + HttpUtility.JavaScriptStringEncode(text, true) + "," + HttpUtility.JavaScriptStringEncode(title, true) + ");");
        }

        /// <summary>Zobrazí notifikaci na aktuální stránce; prelozit: text se nejdřív přeloží ("[%klíč%]").</summary>
        public static void Notifikace(string text, bool prelozit)
        {
            Skript((Page)HttpContext.Current.Handler, "KSNotifikace",
                "KSMaster.NotifikaceInfo(" + HttpUtility.JavaScriptStringEncode(prelozit ? ReadGlobalResource.ZmenaTextu(text) : text, true) + ");");
        }

        public static void NotifikaceInfoUlozeni()
        {
            Notifikace("[%Uloženo%]", true);
        }

        public static void NotifikaceInfoMazani()
        {
            Notifikace("[%Smazáno%]", true);
        }

        // Mono's ScriptManager.RegisterStartupScript does nothing without a ScriptManager on the page.
        private static void Skript(Page page, string klic, string skript)
        {
            if (ScriptManager.GetCurrent(page) != null)
                ScriptManager.RegisterStartupScript(page, typeof(MessageBox), klic, skript, true);
            else
                page.ClientScript.RegisterStartupScript(typeof(MessageBox), klic, skript, true);
        }
    }
}
