/*
 * Builds a read-only, exportable, filterable and sortable template column for time values, using a
 * parameter to choose between decimal output and hours-and-minutes output for its
 * GridCasTemplateColumn item template.
 */
using Telerik.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    public class GridCasColumn : GridTemplateColumn
    {

        public GridCasColumn()
        {
            ReadOnly = true;
            Exportable = true;
            AllowFiltering = true;
            AllowSorting = true;

            // Any value other than "h", including an empty or missing parameter, leaves the
            // decimal format in place.
            string zob_casu = Parametry.ParametrCti("ZobrazeníČasu");
            VyjadreniCasuEnum enumZob_casu = VyjadreniCasuEnum.Decimalni;
            // nastaveni zobrazovani casu
            if (zob_casu == "h")
            {

                enumZob_casu = VyjadreniCasuEnum.HodinyMinuty;
            }

            ItemTemplate = new AlriDor.WebControls.GridCasTemplateColumn(enumZob_casu);
            FilterControlAltText = "Filtrujte podle hodnoty";
            // Decimal is the starting type; the template's InstantiateIn changes it to string for
            // the hours-and-minutes format.
            DataType = typeof(decimal);
        }
    }
}
