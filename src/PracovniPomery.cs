/*
 * Serializable numeric grid filter whose int value starts at 0; the grid link from the constructor
 * is never serialized.
 */
using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybrané pracovní poměry gridu.
    /// </summary>
    [Serializable]
    public class PracovniPomery : GridFiltrCislo
    {
        public PracovniPomery()
        {
        }

        public PracovniPomery(TRadGrid grid) : base(grid)
        {
        }
    }
}
