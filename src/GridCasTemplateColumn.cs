/*
 * Item template that puts a Label in each grid cell and fills it during data binding from an
 * integer field of the row's DataRowView. InstantiateIn reads the column's DataField into _polozka
 * and sets the column's DataType to match the chosen format. The binding handler then uses that
 * field name as the row key, so the template must be instantiated in a grid cell before binding.
 * In decimal mode the stored integer is divided by 60 and rounded to two places; otherwise
 * Cas_na_min.GetCas formats it.
 */
using System;
using Telerik.Web.UI;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using AlriDor.Funkce;

namespace AlriDor.WebControls
{
    public class GridCasTemplateColumn : ITemplate
    {


        public VyjadreniCasuEnum VyjadreniCasu { get; private set; }

        public GridCasTemplateColumn(VyjadreniCasuEnum vyjadreniCasu)
        {
            VyjadreniCasu = vyjadreniCasu;
        }

        public GridCasTemplateColumn(string dataitemName) : this(VyjadreniCasuEnum.Decimalni)
        {

        }
        /// <summary>
        /// Field name shared by every cell this template instance creates; each InstantiateIn in a
        /// grid cell overwrites it.
        /// </summary>
        String _polozka;

        protected Label lControl;

     
        public void InstantiateIn(System.Web.UI.Control container)
        {

            // nastaveni parametru pro bezne pouziti
            GridTableCell target = container as GridTableCell;
            if (target != null)
            {
           
                GridCasColumn col = target.Column as GridCasColumn;
                _polozka = col.DataField;
                
                // Keeps the column's DataType in line with the label text: decimal for the divided
                // value, string for the formatted one. Any enum value other than Decimalni counts
                // as string.
                switch (VyjadreniCasu)
                {
                    case VyjadreniCasuEnum.Decimalni:
                        col.DataType = typeof(Decimal);
                        break;
                    case VyjadreniCasuEnum.HodinyMinuty:
                    default:
                        col.DataType = typeof(string);
                        break;
                }
            }
            
            lControl = new Label();
            // The label ID is built from the field name, e.g. DataField "Trvani" gives
            // "lb_Trvani".
            lControl.ID = "lb_" + _polozka;
            lControl.DataBinding += lControl_DataBinding;   
            
            container.Controls.Add(lControl);   
        }


        /// <summary>
        /// Data binding metoda - načítání dat
        /// </summary>
        public void lControl_DataBinding(object sender, EventArgs e)
        {
            Label lb = ((Label)sender);
            GridDataItem dataItem = (GridDataItem)lb.NamingContainer;
            // The label is cleared first, so a DBNull field or a null value shows as empty text.
            lb.Text = "";
          
            if (((DataRowView)(dataItem).DataItem)[_polozka] != DBNull.Value)
            {
                int? i = (int?)((DataRowView)(dataItem).DataItem)[_polozka];
            
                if (i.HasValue)
                switch (VyjadreniCasu)
                {
                        
                    case VyjadreniCasuEnum.Decimalni:
                         // Example: a stored 90 gives 1.5, and 100 gives 100/60 = 1.666…, shown as
                         // 1.67.
                         lb.Text = Math.Round((decimal)i.Value / 60, 2).ToString();
                        
                        break;
                    case VyjadreniCasuEnum.HodinyMinuty:
                    default:
                        lb.Text = Cas_na_min.GetCas(i);
                        break;
                }
            }
        }

    }
}
