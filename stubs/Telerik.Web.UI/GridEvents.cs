// Stand-in for Telerik UI for ASP.NET AJAX (grid enums, settings, expressions, event data), written from this project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Telerik's GridKnownFunction has more members, such as Between, NotBetween, IsEmpty and
    /// Custom. This stub keeps only these, so a filter function name outside them fails in
    /// Enum.Parse.
    /// </summary>
    public enum GridKnownFunction { NoFilter, Contains, DoesNotContain, StartsWith, EndsWith, IsNull, NotIsNull, EqualTo, NotEqualTo, GreaterThan, LessThan, GreaterThanOrEqualTo, LessThanOrEqualTo }
    public enum GridSortOrder { None, Ascending, Descending }
    /// <summary>
    /// Telerik's GridItemType also has Item, AlternatingItem, Footer, Pager and more, while this
    /// stub keeps three.
    /// </summary>
    public enum GridItemType { CommandItem, Header, FilteringItem }
    public enum GridCommandItemDisplay { None, Top }
    public enum GridConfirmDialogType { RadWindow }

    public class GridScrollingSettings
    {
        public bool UseStaticHeaders { get; set; }
        public bool AllowScroll { get; set; }
        public bool SaveScrollPosition { get; set; }
        public int FrozenColumnsCount { get; set; }
    }

    public class GridClientEvents
    {
        public string OnCommand { get; set; } = "";
        public string OnBatchEditOpening { get; set; } = "";
        public string OnRowDeleting { get; set; } = "";
        public string OnColumnCreated { get; set; } = "";
    }

    public class GridClientSettings
    {
        public GridScrollingSettings Scrolling { get; } = new GridScrollingSettings();
        public GridClientEvents ClientEvents { get; } = new GridClientEvents();
        public bool AllowDragToGroup { get; set; }
    }

    public class GridGroupingSettings
    {
        public bool CaseSensitive { get; set; }
        public bool ShowUnGroupButton { get; set; }
    }

    [Serializable]
    public class GridSortExpression
    {
        public string FieldName { get; set; }
        public GridSortOrder SortOrder { get; set; }
    }

    [Serializable]
    public class GridGroupByField
    {
        public string FieldName { get; set; }
        public string FieldAlias { get; set; }
        public string FormatString { get; set; }
        public string HeaderText { get; set; }
    }

    [Serializable]
    public class GridGroupByExpression
    {
        public GridGroupByExpression() { }

        /// <summary>From the column's default "field Group By field" expression.</summary>
        internal GridGroupByExpression(GridColumn c)
        {
            var p = Regex.Split(c.GetDefaultGroupByExpression(), " group by ", RegexOptions.IgnoreCase);
            SelectFields.Add(new GridGroupByField { FieldName = p[0].Trim(), FieldAlias = c.UniqueName, HeaderText = c.HeaderText });
            GroupByFields.Add(new GridGroupByField { FieldName = p[p.Length - 1].Trim() });
        }

        public List<GridGroupByField> SelectFields { get; } = new List<GridGroupByField>();
        public List<GridGroupByField> GroupByFields { get; } = new List<GridGroupByField>();
        public int Index { get; set; }
        public string Expression => string.Join(", ", SelectFields.Select(f => f.FieldName)) + " Group By " + string.Join(", ", GroupByFields.Select(f => f.FieldName));
    }

    public class GridNeedDataSourceEventArgs : EventArgs { }

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item) { Item = item; }
        public GridItem Item { get; }
    }

    public class GridCommandEventArgs : CommandEventArgs
    {
        /// <summary>
        /// This stub has no Item, unlike Telerik's GridCommandEventArgs, whose Item gives the row
        /// that raised the command.
        /// </summary>
        public GridCommandEventArgs(CommandEventArgs originalArgs) : base(originalArgs) { }
        public bool Canceled { get; set; }
    }

    public class GridFilterCommandEventArgs : GridCommandEventArgs
    {
        public GridFilterCommandEventArgs(CommandEventArgs originalArgs) : base(originalArgs) { }
    }

    public class GridSortCommandEventArgs : GridCommandEventArgs
    {
        /// <summary>
        /// Telerik's version also gives SortExpression and the old and new sort order, while this
        /// stub carries none of them.
        /// </summary>
        public GridSortCommandEventArgs(CommandEventArgs originalArgs) : base(originalArgs) { }
    }

    public class GridPageSizeChangedEventArgs : GridCommandEventArgs
    {
        public GridPageSizeChangedEventArgs(CommandEventArgs originalArgs) : base(originalArgs) { }
    }

    public class GridGroupsChangingEventArgs : EventArgs { }

    public class GridBatchEditingEventArgs : EventArgs
    {
        public bool Canceled { get; set; }
    }

    public class GridColumnCreatedEventArgs : EventArgs { }

    public class ExcelExportCellFormattingEventArgs : EventArgs
    {
        public ExcelExportCellFormattingEventArgs(GridColumn column, TableCell cell) { FormattedColumn = column; Cell = cell; }
        public GridColumn FormattedColumn { get; }
        public TableCell Cell { get; }
    }

    public class ExportCell
    {
        public object Value { get; set; }
        public string Format { get; set; }
    }

    public class ExportTable { public List<ExportCell> Cells { get; } = new List<ExportCell>(); }

    public class ExportStructure { public List<ExportTable> Tables { get; } = new List<ExportTable>(); }

    public class GridInfrastructureExportingEventArgs : EventArgs
    {
        public GridInfrastructureExportingEventArgs(ExportStructure exportStructure) { ExportStructure = exportStructure; }
        public ExportStructure ExportStructure { get; }
    }
}
