/*
 * Loads and saves text settings per logged-in user in the table uzivatelske_nastaveni. Each row is
 * keyed by the user's session os. číslo, a page and a key. The Control overloads use the page's
 * app-relative path as the page and the control's UniqueID as the key.
 */
using System.Web.UI;

namespace AlriDor.Obecne
{
    /// <summary>
    /// Uživatelská nastavení přihlášeného uživatele v databázi (stránka + klíč → hodnota).
    /// </summary>
    public static class UserSetting
    {
        /// <summary>Hodnota kontrolky na její stránce, null když není uložena.</summary>
        public static string LoadUserSetting(Control control)
        {
            return LoadUserSetting(control.Page.AppRelativeVirtualPath, control.UniqueID);
        }

        public static void SaveUserSetting(Control control, string value)
        {
            SaveUserSetting(control.Page.AppRelativeVirtualPath, control.UniqueID, value);
        }

        public static string LoadUserSetting(string page, string key)
        {
            // With no user number in the session, Globals gives 0, so every such request reads the
            // rows stored under 0.
            return Databaze.Text("SELECT hodnota FROM uzivatelske_nastaveni WHERE os_cislo = @p0 AND stranka = @p1 AND klic = @p2",
                Globals.OsCisloAktUser, page, key);
        }

        public static void SaveUserSetting(string page, string key, string value)
        {
            // A second save for the same user, page and key overwrites hodnota instead of adding a
            // row.
            Databaze.Zapis("INSERT INTO uzivatelske_nastaveni (os_cislo, stranka, klic, hodnota) VALUES (@p0, @p1, @p2, @p3) " +
                "ON CONFLICT (os_cislo, stranka, klic) DO UPDATE SET hodnota = EXCLUDED.hodnota",
                Globals.OsCisloAktUser, page, key, value);
        }
    }
}
