/*
 * Grid filter state for the selected střediska, kept as one integer by GridFiltrCislo, default 0.
 */
using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybraná střediska gridu.
    /// </summary>
    [Serializable]
    public class Strediska : GridFiltrCislo
    {
        public Strediska()
        {
        }

        public Strediska(TRadGrid grid) : base(grid)
        {
        }
    }
}
