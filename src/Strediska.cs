using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybraná střediska gridu (číslo, výchozí 0).
    /// </summary>
    [Serializable]
    public class Strediska : GridFiltr
    {
        private int _value;

        public Strediska()
        {
        }

        public Strediska(TRadGrid grid) : base(grid)
        {
        }

        public int GetValueInt => _value;

        public int SetValue
        {
            set { _value = value; }
        }
    }
}
