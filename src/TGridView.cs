using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// GridView, který umí zobrazit záhlaví i bez řádků.
    /// </summary>
    public class TGridView : GridView
    {
        /// <summary>Sloupce definuje ten, kdo grid používá; automatické se negenerují.</summary>
        public TGridView()
        {
            AutoGenerateColumns = false;
        }

        /// <summary>Zobrazit záhlaví tabulky, i když nejsou žádné řádky.</summary>
        public bool ShowEmptyTable
        {
            get { return ShowHeaderWhenEmpty; }
            set { ShowHeaderWhenEmpty = value; }
        }
    }
}
