using System;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Vybrané pracovní poměry gridu (číslo, výchozí 0).
    /// </summary>
    [Serializable]
    public class PracovniPomery : GridFiltr
    {
        private int _value;

        public PracovniPomery()
        {
        }

        public PracovniPomery(TRadGrid grid) : base(grid)
        {
        }

        public int GetValueInt => _value;

        public int SetValue
        {
            set { _value = value; }
        }
    }
}
