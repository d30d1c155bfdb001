/*
 * Grid filter state for the selected dělení, kept as one integer by GridFiltrCislo, default 0.
 */
using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybrané dělení gridu.
    /// </summary>
    [Serializable]
    public class Deleni : GridFiltrCislo
    {
        public Deleni()
        {
        }

        public Deleni(TRadGrid grid) : base(grid)
        {
        }
    }
}
