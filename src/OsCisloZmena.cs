using System.Web.UI;

namespace AlriDor.Funkce
{
    /// <summary>
    /// Změna vybraného zaměstnance v session.
    /// </summary>
    public static class OsCisloZmena
    {
        /// <summary>Klíč session s os. číslem vybraného zaměstnance.</summary>
        public const string KlicSession = "OsCisloVybrany";

        public static void Nastavit(Control sender, decimal osCislo)
        {
            sender.Page.Session[KlicSession] = osCislo;
        }
    }
}
