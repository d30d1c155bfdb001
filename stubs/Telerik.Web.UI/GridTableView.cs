// Stand-in for Telerik UI for ASP.NET AJAX (grid table view), written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Holds the columns and the settings kept in ViewState (filter, sorts, groups, paging) and builds
    /// its items from the grid's data on every bind: command, header, filter, (group headers,) data, footer.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class GridTableView : Control, INamingContainer
    {
        bool _initialized;
        int _pageCount;

        internal GridTableView(RadGrid owner) { OwnerGrid = owner; }

        public RadGrid OwnerGrid { get; }
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        /// <summary>
        /// Build and Render here never read DetailTables, so no nested tables appear, unlike
        /// Telerik, which renders detail tables under their parent rows.
        /// </summary>
        public List<GridTableView> DetailTables { get; } = new List<GridTableView>();
        public List<GridSortExpression> SortExpressions { get; private set; } = new List<GridSortExpression>();
        public List<GridGroupByExpression> GroupByExpressions { get; private set; } = new List<GridGroupByExpression>();
        [TemplateContainer(typeof(GridCommandItem))]
        public ITemplate CommandItemTemplate { get; set; }
        public GridCommandItemDisplay CommandItemDisplay { get; set; }
        [TypeConverter(typeof(StringArrayConverter))] public string[] DataKeyNames { get; set; } = new string[0];
        public string Caption { get; set; } = "";
        public string CssClass { get; set; } = "";
        public bool ShowGroupFooter { get; set; }
        public bool EnableGroupsExpandAll { get; set; }
        public bool EnableHeaderContextAggregatesMenu { get; set; }
        public string FilterExpression { get => (string)ViewState["FilterExpression"] ?? ""; set => ViewState["FilterExpression"] = value; }
        public int PageSize { get => (int?)ViewState["PageSize"] ?? 10; set => ViewState["PageSize"] = value; }
        public int CurrentPageIndex { get => (int?)ViewState["CurrentPageIndex"] ?? 0; set => ViewState["CurrentPageIndex"] = value; }
        public bool AllowPaging { get => (bool?)ViewState["AllowPaging"] ?? false; set => ViewState["AllowPaging"] = value; }
        public bool AllowSorting { get => (bool?)ViewState["AllowSorting"] ?? false; set => ViewState["AllowSorting"] = value; }
        public bool AllowFilteringByColumn { get => (bool?)ViewState["AllowFilteringByColumn"] ?? false; set => ViewState["AllowFilteringByColumn"] = value; }
        public bool ShowFooter { get => (bool?)ViewState["ShowFooter"] ?? false; set => ViewState["ShowFooter"] = value; }

        public List<GridDataItem> Items { get; } = new List<GridDataItem>();
        /// <summary>
        /// Telerik's RenderColumns also holds structural columns, such as the expand and
        /// row-indicator columns, ahead of Columns, while this stub returns Columns alone.
        /// </summary>
        public GridColumn[] RenderColumns => Columns.ToArray();
        int VisibleColumns => Columns.Count(c => c.Visible);
        static readonly Type[] ItemClasses = { typeof(GridCommandItem), typeof(GridHeaderItem), typeof(GridFilteringItem) };
        /// <summary>
        /// Unlike Telerik's params overload, this takes one type and indexes ItemClasses by the
        /// enum value, so it matches only items of exactly that class.
        /// </summary>
        public GridItem[] GetItems(GridItemType itemType) => Controls.OfType<GridItem>().Where(i => i.GetType() == ItemClasses[(int)itemType]).ToArray();
        public GridColumn GetColumn(string columnName) => Columns.Find(c => c.UniqueName == columnName);

        public GridTableHeaderCell GetHeaderCellByColumnUniqueName(string uniqueName)
            => GetItems(GridItemType.Header).FirstOrDefault() is GridItem h && h.Named.TryGetValue(uniqueName, out var c) ? c as GridTableHeaderCell : null;

        protected override void TrackViewState()
        {
            base.TrackViewState();
            Columns.ForEach(c => c.Track());
        }

        protected override object SaveViewState()
            => new object[] { base.SaveViewState(), Columns.Select(c => c.Save()).ToArray(), SortExpressions.ToArray(), GroupByExpressions.ToArray() };

        protected override void LoadViewState(object savedState)
        {
            var a = (object[])savedState;
            base.LoadViewState(a[0]);
            var cs = (object[])a[1];
            for (int i = 0; i < cs.Length && i < Columns.Count; i++) Columns[i].Load(cs[i]);
            SortExpressions = ((GridSortExpression[])a[2]).ToList();
            GroupByExpressions = ((GridGroupByExpression[])a[3]).ToList();
        }

        internal void ApplyFilter(string argument)
        {
            var p = argument.Split(new[] { "|?" }, StringSplitOptions.None);
            var col = GetColumn(p[0]);
            if (col == null) return;
            string v = p.Length > 1 ? p[1] : GetItems(GridItemType.FilteringItem).FirstOrDefault() is GridItem f ? col.GetCurrentFilterValueFromControl(f[col.UniqueName]) : "";
            var fn = p.Length > 2 ? (GridKnownFunction)Enum.Parse(typeof(GridKnownFunction), p[2])
                : v == "" ? GridKnownFunction.NoFilter : col.DataType == typeof(string) ? GridKnownFunction.Contains : GridKnownFunction.EqualTo;
            col.CurrentFilterFunction = fn;
            col.CurrentFilterValue = fn == GridKnownFunction.NoFilter ? "" : v;
            FilterExpression = string.Join(" AND ", Columns.Where(c => c.CurrentFilterFunction != GridKnownFunction.NoFilter).Select(c => c.FilterPart()));
            CurrentPageIndex = 0;
        }

        /// <summary>A new sort replaces the others; the same one turns Ascending → Descending → none.</summary>
        internal void ApplySort(string argument)
        {
            string f = GetColumn(argument)?.SortExpression ?? argument;
            var s = SortExpressions.Find(x => x.FieldName == f);
            if (s == null)
            {
                SortExpressions.Clear();
                SortExpressions.Add(new GridSortExpression { FieldName = f, SortOrder = GridSortOrder.Ascending });
            }
            else if (s.SortOrder == GridSortOrder.Ascending) s.SortOrder = GridSortOrder.Descending;
            else SortExpressions.Remove(s);
        }

        internal void Build()
        {
            var g = OwnerGrid;
            Controls.Clear();
            Items.Clear();
            object ds = g.DataSource;
            if (ds is DataSet set) ds = set.Tables[0];
            DataTable table = ds as DataTable ?? (ds as DataView)?.Table;
            foreach (var c in Columns)
            {
                c.Owner = this;
                string f = c.GetFilterDataField();
                if (table != null && !string.IsNullOrEmpty(f) && table.Columns.Contains(f)) c.AutoType = table.Columns[f].DataType;
                if (!_initialized)
                {
                    c.Initialize();
                    g.OnColumnCreated(new GridColumnCreatedEventArgs());
                }
            }
            _initialized = true;

            var groups = GroupByExpressions.Where(x => x.GroupByFields.Count > 0).ToList();
            var keyFields = groups.SelectMany(x => x.GroupByFields).Select(x => x.FieldName).ToArray();
            var selFields = groups.SelectMany(x => x.SelectFields).ToArray();
            List<object> rows;
            if (table != null)
            {
                string own = (ds as DataView)?.RowFilter;
                var dv = new DataView(table)
                {
                    RowFilter = string.Join(" AND ", new[] { own, FilterExpression }.Where(x => !string.IsNullOrEmpty(x)).Select(x => "(" + x + ")")),
                    Sort = string.Join(", ", keyFields.Select(x => "[" + x + "] ASC").Concat(SortExpressions.Where(s => s.SortOrder != GridSortOrder.None)
                        .Select(s => "[" + s.FieldName + "] " + (s.SortOrder == GridSortOrder.Descending ? "DESC" : "ASC"))))
                };
                rows = dv.Cast<object>().ToList();
            }
            else rows = (ds as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

            if (AllowPaging)
            {
                _pageCount = Math.Max(1, (rows.Count + PageSize - 1) / PageSize);
                CurrentPageIndex = Math.Max(0, Math.Min(CurrentPageIndex, _pageCount - 1));
                rows = rows.Skip(CurrentPageIndex * PageSize).Take(PageSize).ToList();
            }

            if (CommandItemDisplay != GridCommandItemDisplay.None)
            {
                var ci = new GridCommandItem { CssClass = "rgCommandRow" };
                var cell = new GridTableCell { Item = ci, ColumnSpan = VisibleColumns };
                ci.Cells.Add(cell);
                CommandItemTemplate?.InstantiateIn(cell);
                Add(ci, true);
            }
            Add(new GridHeaderItem(), false, true);
            if (AllowFilteringByColumn) Add(new GridFilteringItem { CssClass = "rgFilterRow" }, false, true);

            string lastKey = null;
            for (int i = 0; i < rows.Count; i++)
            {
                object row = rows[i];
                if (groups.Count > 0)
                {
                    string key = string.Join("\u0001", keyFields.Select(k => DataBinder.Eval(row, k)));
                    if (key != lastKey)
                    {
                        var gh = new GridGroupHeaderItem { CssClass = "rgGroupHeader", Fields = selFields, Values = selFields.Select(x => DataBinder.Eval(row, x.FieldName)).ToArray() };
                        gh.Cells.Add(new TableCell { ColumnSpan = VisibleColumns });
                        Add(gh, false);
                        lastKey = key;
                    }
                }
                var d = new GridDataItem { DataItem = row, ItemIndex = i, CssClass = i % 2 == 1 ? "rgAltRow" : "rgRow" };
                Add(d, false, true);
                Items.Add(d);
                d.DataBind();
                foreach (GridTableCell c in d.Cells) c.Column.PrepareCell(c, d);
            }
            if (ShowFooter) Add(new GridFooterItem { CssClass = "rgFooter" }, false, true);
            g.OnDataBound(EventArgs.Empty);
        }

        /// <summary>Adds the item, then its cells (each in the item before its column's InitializeCell), then raises ItemCreated.</summary>
        void Add(GridItem item, bool keepViewState, bool cells = false)
        {
            item.OwnerTableView = this;
            item.ID = "i" + Controls.Count;
            item.EnableViewState = keepViewState;
            Controls.Add(item);
            for (int i = 0; cells && i < Columns.Count; i++)
            {
                var col = Columns[i];
                var cell = item is GridHeaderItem ? new GridTableHeaderCell() : new GridTableCell();
                cell.Column = col;
                cell.Item = item;
                item.Cells.Add(cell);
                item.Named[col.UniqueName] = cell;
                col.InitializeCell(cell, i, item);
            }
            OwnerGrid.OnItemCreated(new GridItemEventArgs(item));
        }

        protected override void Render(HtmlTextWriter w)
        {
            // Telerik puts header rows in thead and data rows in tbody, while this stub writes
            // every row straight into the table.
            w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            w.AddAttribute(HtmlTextWriterAttribute.Class, ("rgMasterTable " + CssClass).Trim());
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            if (Caption != "")
            {
                w.RenderBeginTag(HtmlTextWriterTag.Caption);
                w.Write(Caption);
                w.RenderEndTag();
            }
            RenderChildren(w);
            if (AllowPaging)
            {
                // Telerik's default pager adds previous and next buttons and a page size selector.
                // This stub writes only page numbers, each a postback to the grid with argument
                // "Page;n".
                w.Write("<tr class=\"rgPager\"><td colspan=\"" + Math.Max(1, VisibleColumns) + "\">");
                for (int p = 1; p <= _pageCount; p++)
                    w.Write(p == CurrentPageIndex + 1 ? "<span>" + p + "</span> "
                        : "<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(OwnerGrid, "Page;" + p) + "\">" + p + "</a> ");
                w.Write("</td></tr>");
            }
            w.RenderEndTag();
        }
    }
}
