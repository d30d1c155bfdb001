using System;
using Newtonsoft.Json;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Datum a období od–do gridu (výchozí dnešek).
    /// </summary>
    [Serializable]
    public class DateS : GridFiltr
    {
        public DateS()
        {
        }

        public DateS(TRadGrid grid) : base(grid)
        {
        }

        public DateTime? SelectedDatumOd { get; set; } = DateTime.Today;

        public DateTime? SelectedDatumDo { get; set; } = DateTime.Today;

        /// <summary>Jedno datum: čte Od, zápis nastaví Od i Do.</summary>
        [JsonIgnore]
        public DateTime? SelectedDatum
        {
            get { return SelectedDatumOd; }
            set { SelectedDatumOd = SelectedDatumDo = value; }
        }
    }
}
