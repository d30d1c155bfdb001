using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybrané dělení gridu (číslo, výchozí 0).
    /// </summary>
    [Serializable]
    public class Deleni : GridFiltr
    {
        private int _value;

        public Deleni()
        {
        }

        public Deleni(TRadGrid grid) : base(grid)
        {
        }

        public int GetValueInt => _value;

        public int SetValue
        {
            set { _value = value; }
        }
    }
}
