// Stand-in for Telerik UI for ASP.NET AJAX (grid items and cells), written from this project's calls.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>A grid cell (not a naming container); the column's style is merged in when rendered.</summary>
    public class GridTableCell : TableCell
    {
        public GridColumn Column { get; internal set; }
        public GridItem Item { get; internal set; }

        protected override void Render(HtmlTextWriter w)
        {
            if (Column != null)
            {
                if (!Column.Visible) return;
                TableItemStyle s = Item is GridHeaderItem ? Column.HeaderStyle : Item is GridFooterItem ? Column.FooterStyle : Item is GridDataItem ? Column.ItemStyle : null;
                if (s != null) MergeStyle(s);
            }
            base.Render(w);
        }
    }

    /// <summary>A header cell: th, showing the column's header text and tooltip as they are at render time.</summary>
    public class GridTableHeaderCell : GridTableCell
    {
        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Th;

        protected override void Render(HtmlTextWriter w)
        {
            if (Column != null && ToolTip == "") ToolTip = Column.HeaderTooltip;
            base.Render(w);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            if (Column != null && !HasControls() && Text == "") w.Write(Column.HeaderText);
            else base.RenderContents(w);
        }
    }

    /// <summary>A grid row and naming container.</summary>
    public class GridItem : TableRow, INamingContainer
    {
        internal readonly Dictionary<string, TableCell> Named = new Dictionary<string, TableCell>();

        public GridTableView OwnerTableView { get; internal set; }
        public object DataItem { get; set; }
        public bool IsDataBound => this is GridDataItem;
        public bool Selected { get; set; }
        public TableCell this[string columnUniqueName] => Named[columnUniqueName];

        protected override void Render(HtmlTextWriter w)
        {
            if (Selected && !CssClass.Contains("rgSelectedRow")) CssClass += " rgSelectedRow";
            base.Render(w);
        }
    }

    public class GridDataItem : GridItem, IDataItemContainer
    {
        public int ItemIndex { get; internal set; }
        int IDataItemContainer.DataItemIndex => ItemIndex;
        int IDataItemContainer.DisplayIndex => ItemIndex;
        public object GetDataKeyValue(string keyName) => DataBinder.Eval(DataItem, keyName);
    }

    public class GridCommandItem : GridItem { }
    public class GridHeaderItem : GridItem { }
    public class GridFilteringItem : GridItem { }
    public class GridFooterItem : GridItem { }

    /// <summary>A row starting a group: "header: value" of the select fields, written when rendered.</summary>
    internal class GridGroupHeaderItem : GridItem
    {
        internal GridGroupByField[] Fields;
        internal object[] Values;

        protected override void Render(HtmlTextWriter w)
        {
            Cells[0].Text = string.Join("; ", Fields.Select((f, i) => GridText.Enc(
                (string.IsNullOrEmpty(f.HeaderText) ? f.FieldAlias ?? f.FieldName : f.HeaderText) + ": "
                + string.Format(string.IsNullOrEmpty(f.FormatString) ? "{0}" : f.FormatString, Values[i]))));
            base.Render(w);
        }
    }
}
