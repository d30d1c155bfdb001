// Stand-in for Telerik UI for ASP.NET AJAX (grid columns), written from this project's calls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public interface IGridDataColumn { string GetActiveDataField(); }

    /// <summary>Keeps a string as it is (the project puts it on a string property).</summary>
    public class GridStringArrayConverter : TypeConverter
    {
        /// <summary>
        /// Telerik's converter splits a comma-separated string into a string array. This one
        /// accepts only strings and returns them unchanged.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext c, Type t) => t == typeof(string);
        public override object ConvertFrom(ITypeDescriptorContext c, CultureInfo ci, object v) => v;
    }

    internal static class GridText
    {
        internal static string Enc(string s) => (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
    }

    /// <summary>A column; its settings live in ViewState, which the owning table view saves and restores.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class GridColumn
    {
        StateBag _vs;
        Type _type;
        internal Type AutoType;

        protected StateBag ViewState => _vs ?? (_vs = new StateBag());
        internal T Get<T>(string k, T d) { object o = ViewState[k]; return o == null ? d : (T)o; }
        internal void Set(string k, object v) => ViewState[k] = v;
        internal void Track() => ((IStateManager)ViewState).TrackViewState();
        internal object Save() => ((IStateManager)ViewState).SaveViewState();
        internal void Load(object s) { if (s != null) ((IStateManager)ViewState).LoadViewState(s); }
        internal virtual string Field => null;

        public GridTableView Owner { get; internal set; }
        public string ColumnType => GetType().Name;
        public string UniqueName { get => Get("UniqueName", Field ?? ""); set => Set("UniqueName", value); }
        public string HeaderText { get => Get("HeaderText", ""); set => Set("HeaderText", value); }
        public string HeaderTooltip { get => Get("HeaderTooltip", ""); set => Set("HeaderTooltip", value); }
        public virtual string SortExpression { get => Get("SortExpression", Field ?? ""); set => Set("SortExpression", value); }
        public Type DataType { get => _type ?? AutoType ?? typeof(string); set => _type = value; }
        public GridKnownFunction CurrentFilterFunction { get => (GridKnownFunction)Get("cff", 0); set => Set("cff", (int)value); }
        public string CurrentFilterValue { get => Get("cfv", ""); set => Set("cfv", value); }
        public virtual Unit FilterControlWidth { get => Get("FilterControlWidth", Unit.Empty); set => Set("FilterControlWidth", value); }
        public string FilterControlAltText { get => Get("FilterControlAltText", ""); set => Set("FilterControlAltText", value); }
        public string FilterImageToolTip { get => Get("FilterImageToolTip", ""); set => Set("FilterImageToolTip", value); }
        public bool Visible { get => Get("Visible", true); set => Set("Visible", value); }
        public bool Exportable { get => Get("Exportable", true); set => Set("Exportable", value); }
        public bool Groupable { get => Get("Groupable", true); set => Set("Groupable", value); }

        [TemplateContainer(typeof(GridItem))]
        public ITemplate FilterTemplate { get; set; }
        public TableItemStyle ItemStyle { get; } = new TableItemStyle();
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();
        public TableItemStyle FooterStyle { get; } = new TableItemStyle();

        protected virtual bool Sortable => SortExpression != "";
        public virtual bool SupportsFiltering() => false;
        public virtual void Initialize() { }
        protected virtual void OnColumnChanged() { }
        public virtual void PrepareCell(TableCell cell, GridItem item) { }
        public virtual IDictionary GetCustomPropertyDataFields(object dataItemInstance) => new Hashtable();
        public virtual string GetDefaultGroupByExpression() => GetFilterDataField() + " Group By " + GetFilterDataField();
        protected internal virtual string GetFilterDataField() => Field ?? UniqueName;

        public static void AddSubPropertyFieldInfo(IDictionary fields, string field, object dataItem)
        {
            if (!string.IsNullOrEmpty(field) && dataItem != null) fields[field] = DataBinder.Eval(dataItem, field);
        }

        public virtual GridColumn Clone()
        {
            var c = (GridColumn)Activator.CreateInstance(GetType());
            c.CopyBaseProperties(this);
            return c;
        }

        static readonly string[] BaseKeys = { "UniqueName", "HeaderText", "HeaderTooltip", "SortExpression", "cff", "cfv", "FilterControlWidth",
            "FilterControlAltText", "FilterImageToolTip", "Visible", "Exportable", "Groupable" };

        /// <summary>Copies this class's own properties; a derived class copies its own on top.</summary>
        protected virtual void CopyBaseProperties(GridColumn from)
        {
            foreach (string k in BaseKeys) if (from.ViewState[k] != null) ViewState[k] = from.ViewState[k];
            _type = from._type;
            FilterTemplate = from.FilterTemplate;
            ItemStyle.CopyFrom(from.ItemStyle);
            HeaderStyle.CopyFrom(from.HeaderStyle);
            FooterStyle.CopyFrom(from.FooterStyle);
        }

        /// <summary>Header: a sort LinkButton and an "rgSort" Button where sorting is allowed; filter row: the filter controls.</summary>
        public virtual void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            if (inItem is GridHeaderItem && Owner.AllowSorting && Sortable)
            {
                var s = Owner.SortExpressions.Find(x => x.FieldName == SortExpression);
                cell.Controls.Add(new LinkButton { Text = HeaderText, CommandName = RadGrid.SortCommandName, CommandArgument = UniqueName });
                cell.Controls.Add(new Button { CssClass = "rgSort" + (s == null ? "" : " rgSort" + s.SortOrder), CommandName = RadGrid.SortCommandName, CommandArgument = UniqueName });
            }
            else if (inItem is GridFilteringItem && SupportsFiltering())
            {
                SetupFilterControls(cell);
                SetCurrentFilterValueToControl(cell);
            }
        }

        protected virtual void SetupFilterControls(TableCell cell)
        {
            if (FilterTemplate != null) FilterTemplate.InstantiateIn(cell);
            else cell.Controls.Add(new TextBox { CssClass = "rgFilterBox", Width = FilterControlWidth, ToolTip = FilterControlAltText });
        }

        protected virtual void SetCurrentFilterValueToControl(TableCell cell)
        {
            if (First(cell) is TextBox t) t.Text = CurrentFilterValue;
        }

        protected internal virtual string GetCurrentFilterValueFromControl(TableCell cell)
            => (First(cell) as TextBox)?.Text ?? "";

        /// <summary>The cell's first control (where the filter control sits), or null.</summary>
        internal static Control First(TableCell cell) => cell.HasControls() ? cell.Controls[0] : null;

        /// <summary>This column's filter in DataView RowFilter syntax, e.g. "([prijmeni] LIKE '%No%')".</summary>
        internal string FilterPart()
        {
            string f = "[" + GetFilterDataField() + "]", v = CurrentFilterValue ?? "", q = "'" + v.Replace("'", "''") + "'";
            Type t = DataType;
            string lit = t == typeof(string) ? q : t == typeof(bool) ? v
                : t == typeof(DateTime) ? (DateTime.TryParse(v, out var d) ? "#" + d.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#" : q)
                : decimal.TryParse(v, out var n) ? n.ToString(CultureInfo.InvariantCulture) : q;
            string like = "(" + (t == typeof(string) ? f : "Convert(" + f + ", 'System.String')") + " LIKE '",
                l = v.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
            switch (CurrentFilterFunction)
            {
                case GridKnownFunction.Contains: return like + "%" + l + "%')";
                case GridKnownFunction.DoesNotContain: return "(NOT " + like + "%" + l + "%'))";
                case GridKnownFunction.StartsWith: return like + l + "%')";
                case GridKnownFunction.EndsWith: return like + "%" + l + "')";
                case GridKnownFunction.IsNull: return "(" + f + " IS NULL)";
                case GridKnownFunction.NotIsNull: return "(" + f + " IS NOT NULL)";
            }
            string op = new[] { "=", "<>", ">", "<", ">=", "<=" }[CurrentFilterFunction - GridKnownFunction.EqualTo];
            return "(" + f + " " + op + " " + lit + ")";
        }
    }

    /// <summary>A column whose filtering and sorting can be switched off.</summary>
    public abstract class GridFilterableColumn : GridColumn
    {
        public bool AllowFiltering { get => Get("AllowFiltering", true); set => Set("AllowFiltering", value); }
        public bool AllowSorting { get => Get("AllowSorting", true); set => Set("AllowSorting", value); }
        public override bool SupportsFiltering() => AllowFiltering;
        protected override bool Sortable => AllowSorting && base.Sortable;
    }

    public class GridBoundColumn : GridFilterableColumn
    {
        public string DataField { get => Get("DataField", ""); set => Set("DataField", value); }
        public string DataFormatString { get => Get("DataFormatString", ""); set => Set("DataFormatString", value); }
        internal override string Field => DataField == "" ? null : DataField;

        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            base.InitializeCell(cell, columnIndex, inItem);
            if (inItem is GridDataItem && DataField != "")
            {
                object v = DataBinder.Eval(inItem.DataItem, DataField);
                // The value is always HTML-encoded here, and null or DBNull shows as a
                // non-breaking space. Telerik encodes only when HtmlEncode is set, and it is off
                // by default.
                cell.Text = v == null || v is DBNull ? "&nbsp;" : GridText.Enc(DataFormatString == "" ? v.ToString() : string.Format(DataFormatString, v));
            }
        }
    }

    public class GridNumericColumn : GridBoundColumn
    {
        /// <summary>
        /// DecimalDigits is stored but read nowhere in this stub, so cell text follows only
        /// DataFormatString. In Telerik it sets the decimal places of the column's numeric input.
        /// </summary>
        public int DecimalDigits { get => Get("DecimalDigits", -1); set => Set("DecimalDigits", value); }
    }

    /// <summary>Filters through a RadDatePicker.</summary>
    public class GridDateTimeColumn : GridBoundColumn
    {
        public GridDateTimeColumn() { DataType = typeof(DateTime); }

        protected override void SetupFilterControls(TableCell cell)
        {
            if (FilterTemplate != null) base.SetupFilterControls(cell);
            else cell.Controls.Add(new RadDatePicker { Width = FilterControlWidth });
        }

        protected override void SetCurrentFilterValueToControl(TableCell cell)
        {
            if (First(cell) is RadDatePicker p) p.SelectedDate = DateTime.TryParse(CurrentFilterValue, out var d) ? d : (DateTime?)null;
            else base.SetCurrentFilterValueToControl(cell);
        }

        protected internal override string GetCurrentFilterValueFromControl(TableCell cell)
            => First(cell) is RadDatePicker p ? p.SelectedDate?.ToString() ?? "" : base.GetCurrentFilterValueFromControl(cell);
    }

    public class GridTemplateColumn : GridFilterableColumn
    {
        [TemplateContainer(typeof(GridItem))]
        public ITemplate ItemTemplate { get; set; }
        public string DataField { get => Get("DataField", ""); set => Set("DataField", value); }
        public bool ReadOnly { get => Get("ReadOnly", false); set => Set("ReadOnly", value); }
        internal override string Field => DataField == "" ? null : DataField;

        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            base.InitializeCell(cell, columnIndex, inItem);
            if (inItem is GridDataItem) ItemTemplate?.InstantiateIn(cell);
        }
    }

    /// <summary>A LinkButton per row raising CommandName (bubbled to the grid).</summary>
    public class GridButtonColumn : GridColumn
    {
        public string Text { get => Get("Text", ""); set => Set("Text", value); }
        public string CommandName { get => Get("CommandName", ""); set => Set("CommandName", value); }
        public string ConfirmText { get => Get("ConfirmText", ""); set => Set("ConfirmText", value); }
        public string ConfirmTitle { get => Get("ConfirmTitle", ""); set => Set("ConfirmTitle", value); }
        /// <summary>
        /// ConfirmDialogType is kept but never read, so the confirmation is always the browser's
        /// confirm(). In Telerik, the RadWindow type shows a RadWindow dialog when a
        /// RadWindowManager is on the page.
        /// </summary>
        public GridConfirmDialogType ConfirmDialogType { get; set; }

        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            base.InitializeCell(cell, columnIndex, inItem);
            if (!(inItem is GridDataItem)) return;
            var b = new LinkButton { Text = Text, CommandName = CommandName };
            if (ConfirmText != "")
            {
                b.OnClientClick = "if(!confirm('" + System.Web.HttpUtility.JavaScriptStringEncode(ConfirmText) + "'))return false;";
                // Here ConfirmTitle only becomes a data- attribute. Telerik uses it as the title
                // of its RadWindow confirm dialog.
                if (ConfirmTitle != "") b.Attributes["data-confirmtitle"] = ConfirmTitle;
            }
            cell.Controls.Add(b);
        }
    }

    /// <summary>An Image per row whose URL is FormatDataImageUrlValue(values of DataImageUrlFields).</summary>
    public class GridImageColumn : GridFilterableColumn
    {
        public string[] DataImageUrlFields { get; set; } = new string[0];
        public string DataImageUrlFormatString { get => Get("DataImageUrlFormatString", ""); set => Set("DataImageUrlFormatString", value); }

        protected virtual string FormatDataImageUrlValue(object[] dataUrlValues) => string.Format(DataImageUrlFormatString, dataUrlValues);

        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            base.InitializeCell(cell, columnIndex, inItem);
            if (inItem is GridDataItem)
                cell.Controls.Add(new Image { ImageUrl = FormatDataImageUrlValue(DataImageUrlFields.Select(f => DataBinder.Eval(inItem.DataItem, f)).ToArray()) });
        }
    }
}
