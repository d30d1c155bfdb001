namespace AlriDor.Obecne
{
    /// <summary>
    /// Ukládá nastavení gridu (JSON) do databáze pod klíčem z konstruktoru.
    /// </summary>
    public class DatabaseStorageProvider
    {
        private readonly string _klic;

        public DatabaseStorageProvider(string key)
        {
            _klic = key;
        }

        /// <summary>Uloží stav; první parametr se nepoužívá, klíč je z konstruktoru.</summary>
        public void SaveStateToStorage(string key, string serializedState)
        {
            Databaze.Zapis("INSERT INTO nastaveni_gridu (klic, hodnota) VALUES (@p0, @p1) " +
                "ON CONFLICT (klic) DO UPDATE SET hodnota = EXCLUDED.hodnota", _klic, serializedState);
        }

        /// <summary>Uložený stav, null když není.</summary>
        public string GetSettingFromStorage()
        {
            return Databaze.Text("SELECT hodnota FROM nastaveni_gridu WHERE klic = @p0", _klic);
        }
    }
}
