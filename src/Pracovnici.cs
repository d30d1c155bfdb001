using System.Data;
using AlriDor.Obecne;

namespace AlriDor.Funkce
{
    /// <summary>
    /// Hledání zaměstnanců (zdroj dat ObjectDataSource v SearchZamPanel).
    /// </summary>
    public class Pracovnici
    {
        /// <summary>Zaměstnanci s os. číslem rovným číselnému textu, jinak s příjmením nebo jménem obsahujícím text.</summary>
        public static DataTable NajdiZam(string search)
        {
            bool cislo = decimal.TryParse(search, out decimal osCislo);
            return Databaze.Tabulka("SELECT os_cislo, prijmeni, jmeno, kmen_str, datum_nastupu, datum_vystupu FROM pracovnici WHERE " +
                (cislo ? "os_cislo = @p0" : "prijmeni ILIKE '%' || @p0 || '%' OR jmeno ILIKE '%' || @p0 || '%'") +
                " ORDER BY prijmeni, jmeno, os_cislo", cislo ? (object)osCislo : search);
        }
    }
}
