using AlriDor.Obecne;

namespace AlriDor
{
    /// <summary>
    /// Parametry aplikace z databáze (tabulka parametry).
    /// </summary>
    public static class Parametry
    {
        /// <summary>Hodnota parametru, null když není.</summary>
        public static string ParametrCti(string nazev)
        {
            return Databaze.Text("SELECT hodnota FROM parametry WHERE nazev = @p0", nazev);
        }
    }
}
