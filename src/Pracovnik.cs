namespace AlriDor.Funkce
{
    /// <summary>
    /// Nastavení týkající se zaměstnance.
    /// </summary>
    public static class Pracovnik
    {
        /// <summary>Zobrazovat fotky zaměstnanců (appSettings "ShowPhoto", výchozí false).</summary>
        public static bool ShowPhoto()
        {
            return AppConfiguration.GetAppSetting("ShowPhoto", false);
        }
    }
}
