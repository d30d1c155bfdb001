/*
 * Image column for a RadGrid that shows a small photo in each row, loaded from EmployeePhoto.aspx
 * with the row's number and two size limits. Whether the column shows at all comes from
 * Pracovnik.ShowPhoto(), which the constructor and DataOsCisloField both check.
 * FormatDataImageUrlValue checks the first bound value and uses a transparent image when that
 * value is not a positive number.
 */
using AlriDor.Obecne;
using AlriDor.Extensions;
using AlriDor.Funkce;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    public class GridFotoZamColumn : Telerik.Web.UI.GridImageColumn
    {
        public GridFotoZamColumn() : base()
        {
            this.AllowFiltering = false;
            this.AllowSorting = false;
            this.Exportable = false;
            this.Groupable = false;
            // Filtering, sorting, export and grouping are turned off above. The URL format and the
            // styling below are set only when the column is visible.
            this.Visible = Pracovnik.ShowPhoto();

            if (this.Visible)
            {
                // {0} receives the bound value, and {1} and {2} receive the MaxHeight and MaxWidth
                // values added in FormatDataImageUrlValue.
                this.DataImageUrlFormatString = "~/Obecne/EmployeePhoto.aspx?os_cislo={0}&maxHeight={1}&maxWidth={2}";
                this.ItemStyle.CssClass = "img-round ksPhoto";
                this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                this.ItemStyle.Width = Unit.Pixel(36);
            }
        }

        public string DataOsCisloField
        {
            get
            {
                // When photos are hidden, the getter returns null and the setter ignores
                // assignments. Otherwise the getter falls back to "os_cislo" while no field is
                // bound.
                return Pracovnik.ShowPhoto() ? this.DataImageUrlFields.FirstOrDefault() ?? "os_cislo" : null;
            }
            set
            {
                if (Pracovnik.ShowPhoto()) this.DataImageUrlFields = new string[] { value };
            }
        }

        public Int32 MaxHeight
        {
            get
            {
                // Kept in ViewState so it survives postbacks, and 34 when never set.
                return (Int32)(ViewState["MaxHeight"] ?? 34);
            }
            set
            {
                ViewState["MaxHeight"] = value;
            }
        }

        public Int32 MaxWidth
        {
            get
            {
                return (Int32)(ViewState["MaxWidth"] ?? 34);
            }
            set
            {
                ViewState["MaxWidth"] = value;
            }
        }

        /// <summary>
        /// Formats the image URL based on the specified data field values. 
        /// </summary>
        protected override string FormatDataImageUrlValue(object[] dataUrlValues)
        {
            // An empty array, null, DBNull, blank text, zero, a negative number or an unparsable
            // value all keep this placeholder. For example, 1234m with the default sizes gives
            // ~/Obecne/EmployeePhoto.aspx?os_cislo=1234&maxHeight=34&maxWidth=34.
            string url = "~/Images/TransparentDot.png";
            if (dataUrlValues.Length != 0)
            {
                decimal osc;
                if ((dataUrlValues[0] is decimal) && (decimal)dataUrlValues[0] > decimal.Zero)
                {
                    object[] vals = { dataUrlValues[0], MaxHeight, MaxWidth };
                    url = base.FormatDataImageUrlValue(vals);
                }
                else if (dataUrlValues[0] != null && dataUrlValues[0] != DBNull.Value)
                {
                    if (
                        dataUrlValues[0].ToString()?.Trim() != string.Empty
                        && Extensions.ObjectExtensions.TryParse(dataUrlValues[0], out osc, false)
                        && osc > decimal.Zero
                       )
                    {
                        object[] vals = { osc, MaxHeight, MaxWidth };
                        url = base.FormatDataImageUrlValue(vals);
                    }
                }
            }

            return url;
        }
    }
}
