using System;

namespace AlriDor.Funkce
{
    /// <summary>
    /// Převod minut na text "h:mm".
    /// </summary>
    public static class Cas_na_min
    {
        /// <summary>90 → "1:30", -30 → "-0:30", null → "".</summary>
        public static string GetCas(int? minutes)
        {
            if (minutes == null)
                return "";
            int m = Math.Abs(minutes.Value);
            return (minutes < 0 ? "-" : "") + (m / 60) + ":" + (m % 60).ToString("00");
        }
    }
}
