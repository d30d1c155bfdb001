/*
 * Adds a Telerik RadGrid button column that can also be filtered and sorted. It swaps the base
 * filter control for a plain TextBox, which it then fills, reads and styles. DataField,
 * SortExpression and FilterControlWidth are kept in ViewState, so they survive postbacks.
 * Filtering uses DataField rather than anything the button column itself binds to.
 * SetupFilterControls must put the TextBox at index 0 of the filter cell, because the value
 * transfer and InitializeCell all cast Controls[0] to TextBox.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Web.UI;

namespace AlriDor.WebControls
{
    public class GridButtonColumnWithFilteringSorting : GridButtonColumn
    {
        #region Appearance Properties
        /// <summary>
        /// Získá nebo nastaví hodnotu určující, o jaký sloupec nebo zdroj m se bude filtrování provádět.
        /// </summary>
        /// <value></value>
        [
                NotifyParentProperty(true),
                DefaultValue(""),
// ReSharper disable LocalizableElement
                Description("GridBoundColumn_DataField"),
// ReSharper restore LocalizableElement
                Category("Data"),
        ]
        public string DataField
        {
            get
            {
                // ViewState returns null for a key that was never set, so an unset DataField reads
                // as an empty string instead of null.
                object colValue = ViewState["DataField"];
                if (colValue != null)
                    return (string)colValue;
                return String.Empty;
            }
            set { ViewState["DataField"] = value; }
        }

        /// <summary>
        /// Stored under its own ViewState key, so a sort expression set in markup or code survives
        /// postbacks, and an unset one reads as an empty string.
        /// </summary>
        [
                Browsable(true),
                DefaultValue(""),
        ]
        public override string SortExpression
        {
            get
            {
                object colValue = ViewState["SortExpression"];
                if (colValue != null)
                    return (string)colValue;
                return String.Empty;
            }
            set { ViewState["SortExpression"] = value; }
        }


        [Browsable(true),
            DefaultValue(typeof(Unit), "")]
        public override Unit FilterControlWidth
        {
            get
            {
                // An unset width comes back as Unit.Empty, and InitializeCell assigns that
                // unchanged to the TextBox.
                object colValue = ViewState["FilterControlWidth"];
                if (colValue != null)
                    return (Unit)colValue;
                return Unit.Empty;
            }
            set { ViewState["FilterControlWidth"] = value; }
        }
        #endregion

        #region methods
        protected override void SetupFilterControls(TableCell cell)
        {
            base.SetupFilterControls(cell);

            // The base places its filter control first in the cell. Removing it and inserting the
            // TextBox at the same index leaves anything the base added after it in place, and puts
            // the TextBox where the later casts of Controls[0] expect it.
            cell.Controls.RemoveAt(0);
            cell.Controls.AddAt(0, new TextBox());
        }

        protected override string GetFilterDataField()
        {
            // Filter expressions for this column are built on DataField, so filtering needs
            // DataField set even when the buttons show other data.
            return DataField;
        }

        protected override void SetCurrentFilterValueToControl(TableCell cell)
        {
            base.SetCurrentFilterValueToControl(cell);
            // With no active filter, the TextBox keeps whatever text it already had; it is not
            // cleared.
            if (CurrentFilterValue != String.Empty)
                ((TextBox)cell.Controls[0]).Text = CurrentFilterValue;
        }

        protected override string GetCurrentFilterValueFromControl(TableCell cell)
        {
            // Returns the raw typed text; an empty box gives an empty filter value.
            return ((TextBox)cell.Controls[0]).Text;
        }

        public override GridColumn Clone()
        {
            return base.Clone();
        }

        /// <summary>
        /// Returns true whatever the base reports, so the grid treats this column as filterable.
        /// </summary>
        public override bool SupportsFiltering()
        {
            return true;
        }

        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            // Base initialisation runs first; the styling below then applies to the control left
            // at index 0 of the filter cell.
            base.InitializeCell(cell, columnIndex, inItem);

            if (inItem is GridFilteringItem)
            {
                // The cell being initialised is the filter cell. The as-cast gives null if the
                // first control is not a TextBox.
                TextBox textBox = (cell.Controls[0]) as TextBox;
               
                    textBox.Width = FilterControlWidth; 
                // Gives the box the grid's own filter-box CSS class, so it looks like the built-in
                // filter inputs.
                textBox.CssClass = "rgFilterBox";
            }
        }
        #endregion
    }
}
