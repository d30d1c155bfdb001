/*
 * Marks Czech public holidays on a RadCalendar. For every year the range touches, it lists the
 * fixed-date holidays plus Good Friday and Easter Monday, which it derives from an Easter Sunday
 * computed arithmetically. Only the holidays inside the range are added as special days, with
 * their names as tooltips. The constructor stores nothing, so an instance carries no state between
 * calls.
 */
using System;
using Telerik.Web.UI;

namespace AlriDor.Dochazka
{
    /// <summary>
    /// Vkládá státní svátky České republiky do kalendáře.
    /// </summary>
    public class PlanovaciKalendar
    {
        public PlanovaciKalendar(DateTime od)
        {
        }

        /// <summary>Přidá svátky mezi od a do (včetně) do SpecialDays s názvem jako ToolTip.</summary>
        public void VzlozSpecalniDnyDoKalendare(RadCalendar calendar, DateTime od, DateTime @do)
        {
            // Whole years are walked and then filtered by date. A range from 20 December to 5
            // January of the next year builds both years' lists and keeps only 24–26 December and
            // 1 January.
            for (int rok = od.Year; rok <= @do.Year; rok++)
            {
                // Good Friday is two days before this Sunday and Easter Monday one day after it,
                // so both move from year to year.
                DateTime velikonoce = VelikonocniNedele(rok);
                var svatky = new[]
                {
                    Tuple.Create(new DateTime(rok, 1, 1), "Den obnovy samostatného českého státu, Nový rok"),
                    Tuple.Create(velikonoce.AddDays(-2), "Velký pátek"),
                    Tuple.Create(velikonoce.AddDays(1), "Velikonoční pondělí"),
                    Tuple.Create(new DateTime(rok, 5, 1), "Svátek práce"),
                    Tuple.Create(new DateTime(rok, 5, 8), "Den vítězství"),
                    Tuple.Create(new DateTime(rok, 7, 5), "Den slovanských věrozvěstů Cyrila a Metoděje"),
                    Tuple.Create(new DateTime(rok, 7, 6), "Den upálení mistra Jana Husa"),
                    Tuple.Create(new DateTime(rok, 9, 28), "Den české státnosti"),
                    Tuple.Create(new DateTime(rok, 10, 28), "Den vzniku samostatného československého státu"),
                    Tuple.Create(new DateTime(rok, 11, 17), "Den boje za svobodu a demokracii"),
                    Tuple.Create(new DateTime(rok, 12, 24), "Štědrý den"),
                    Tuple.Create(new DateTime(rok, 12, 25), "1. svátek vánoční"),
                    Tuple.Create(new DateTime(rok, 12, 26), "2. svátek vánoční")
                };
                foreach (var s in svatky)
                {
                    // The bounds are compared by their Date part, so a time of day on od or do
                    // does not drop the first or last day. The holiday dates are all at midnight.
                    if (s.Item1 >= od.Date && s.Item1 <= @do.Date)
                        calendar.SpecialDays.Add(new RadCalendarDay { Date = s.Item1, ToolTip = s.Item2 });
                }
            }
        }

        /// <summary>Velikonoční neděle (anonymní gregoriánský algoritmus).</summary>
        private static DateTime VelikonocniNedele(int rok)
        {
            int a = rok % 19, b = rok / 100, c = rok % 100, d = b / 4, e = b % 4;
            int f = (b + 8) / 25, g = (b - f + 1) / 3, h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4, k = c % 4, l = (32 + 2 * e + 2 * i - h - k) % 7, m = (a + 11 * h + 22 * l) / 451;
            // The sum h + l − 7m + 114 packs both month and day: divided by 31 it gives 3 or 4,
            // March or April, and the remainder plus 1 is the day. For rok = 2024: a = 10, h = 4,
            // l = 5, m = 0, so the sum is 123, giving month 3, day 31.
            return new DateTime(rok, (h + l - 7 * m + 114) / 31, (h + l - 7 * m + 114) % 31 + 1);
        }
    }
}
