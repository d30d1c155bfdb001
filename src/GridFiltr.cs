using System;
using Newtonsoft.Json;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Základ stavů filtru gridu (DateS, Strediska, PracovniPomery, Deleni); grid se neserializuje.
    /// </summary>
    [Serializable]
    public abstract class GridFiltr
    {
        [NonSerialized, JsonIgnore]
        private TRadGrid _grid;

        protected GridFiltr()
        {
        }

        protected GridFiltr(TRadGrid grid)
        {
            _grid = grid;
        }

        public void SetParentGrid(TRadGrid grid)
        {
            _grid = grid;
        }
    }

    /// <summary>
    /// Číselný stav filtru gridu (Strediska, PracovniPomery, Deleni), výchozí 0.
    /// </summary>
    [Serializable]
    public abstract class GridFiltrCislo : GridFiltr
    {
        private int _value;

        protected GridFiltrCislo()
        {
        }

        protected GridFiltrCislo(TRadGrid grid) : base(grid)
        {
        }

        public int GetValueInt => _value;

        public int SetValue
        {
            set { _value = value; }
        }
    }
}
