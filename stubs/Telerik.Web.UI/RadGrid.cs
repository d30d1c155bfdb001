// Stand-in for Telerik UI for ASP.NET AJAX (RadGrid), written from this project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// A grid rendered as a plain HTML table. Data comes from DataSource or NeedDataSource and is bound on
    /// every request (in Load at the latest) and again after each command. A postback to the grid carries
    /// "Name;argument"; commands from buttons in its items bubble up. OnItemCommand comes first, then the
    /// grid applies the command unless it was canceled.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadGrid : WebControl, INamingContainer, IPostBackEventHandler
    {
        public const string DeleteCommandName = "Delete", DeleteSelectedCommandName = "DeleteSelected", EditAllCommandName = "EditAll",
            EditCommandName = "Edit", InitInsertCommandName = "InitInsert", PerformInsertCommandName = "PerformInsert",
            UpdateCommandName = "Update", UpdateEditedCommandName = "UpdateEdited", ExportToExcelCommandName = "ExportToExcel",
            FilterCommandName = "Filter", SortCommandName = "Sort";

        bool _bound;

        public RadGrid()
        {
            MasterTableView = new GridTableView(this);
            Controls.Add(MasterTableView);
        }

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        public GridTableView MasterTableView { get; }
        public GridClientSettings ClientSettings { get; } = new GridClientSettings();
        public GridGroupingSettings GroupingSettings { get; } = new GridGroupingSettings();
        public List<GridColumn> Columns => MasterTableView.Columns;
        public List<GridDataItem> Items => MasterTableView.Items;
        public object DataSource { get; set; }
        public bool IsExporting { get; private set; }
        public bool ShowGroupPanel { get; set; }
        public bool GroupingEnabled { get; set; }
        public bool EnableHeaderContextMenu { get; set; }
        public bool EnableAriaSupport { get; set; }
        public bool AllowPaging { get => MasterTableView.AllowPaging; set => MasterTableView.AllowPaging = value; }
        public int PageSize { get => MasterTableView.PageSize; set => MasterTableView.PageSize = value; }
        public int CurrentPageIndex { get => MasterTableView.CurrentPageIndex; set => MasterTableView.CurrentPageIndex = value; }
        public bool AllowSorting { get => MasterTableView.AllowSorting; set => MasterTableView.AllowSorting = value; }
        public bool AllowFilteringByColumn { get => MasterTableView.AllowFilteringByColumn; set => MasterTableView.AllowFilteringByColumn = value; }
        public bool ShowFooter { get => MasterTableView.ShowFooter; set => MasterTableView.ShowFooter = value; }

        public event EventHandler<GridNeedDataSourceEventArgs> NeedDataSource;

        /// <summary>Raises NeedDataSource; true when a handler is attached.</summary>
        protected virtual bool OnNeedDataSource(GridNeedDataSourceEventArgs e)
        {
            NeedDataSource?.Invoke(this, e);
            return NeedDataSource != null;
        }

        /// <summary>
        /// NeedDataSource is the only real event in this stub, and this hook and the others below
        /// are empty virtual methods that only a subclass can use, whereas Telerik's RadGrid raises
        /// ItemCommand, ItemCreated, DataBound, column and export events to attached handlers.
        /// </summary>
        protected virtual void OnItemCommand(GridCommandEventArgs e) { }
        protected internal virtual void OnItemCreated(GridItemEventArgs e) { }
        protected internal virtual void OnDataBound(EventArgs e) { }
        protected internal virtual void OnColumnCreated(GridColumnCreatedEventArgs e) { }
        protected virtual void OnGroupsChanging(GridGroupsChangingEventArgs e) { }
        protected virtual void OnBatchEditCommand(GridBatchEditingEventArgs e) { }
        protected virtual void OnInfrastructureExporting(GridInfrastructureExportingEventArgs e) { }
        protected virtual void OnExcelExportCellFormatting(ExcelExportCellFormattingEventArgs e) { }

        /// <summary>Gets the data again and builds the items.</summary>
        public void Rebind()
        {
            _bound = true;
            OnNeedDataSource(new GridNeedDataSourceEventArgs());
            MasterTableView.Build();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!_bound) Rebind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            int i = eventArgument.IndexOf(';');
            Command(i < 0 ? eventArgument : eventArgument.Substring(0, i), i < 0 ? "" : eventArgument.Substring(i + 1));
        }

        /// <summary>Commands bubbling up from controls in the items (buttons and links).</summary>
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            if (!(args is CommandEventArgs c)) return false;
            Command(c.CommandName, c.CommandArgument as string ?? "");
            return true;
        }

        void Command(string name, string a)
        {
            var ce = new CommandEventArgs(name, a);
            var e = name == FilterCommandName ? new GridFilterCommandEventArgs(ce)
                : name == SortCommandName ? new GridSortCommandEventArgs(ce)
                : name == "ChangePageSize" ? new GridPageSizeChangedEventArgs(ce)
                : new GridCommandEventArgs(ce);
            OnItemCommand(e);
            if (e.Canceled) return;
            var v = MasterTableView;
            // Edit, insert, update and delete commands have no case here, so they only reach
            // OnItemCommand and a rebind, whereas Telerik puts items into edit or insert mode or
            // removes them.
            switch (name)
            {
                case FilterCommandName: v.ApplyFilter(a); break;
                case SortCommandName: v.ApplySort(a); break;
                case "ChangePageSize": v.PageSize = int.Parse(a); v.CurrentPageIndex = 0; break;
                // Only a one-based page number is accepted here; Telerik also takes page arguments
                // such as Next or Last, which int.Parse rejects with an exception.
                case "Page": v.CurrentPageIndex = int.Parse(a) - 1; break;
                case "GroupByColumn":
                    var col = v.GetColumn(a);
                    if (col == null) break;
                    OnGroupsChanging(new GridGroupsChangingEventArgs());
                    v.GroupByExpressions.Add(new GridGroupByExpression(col) { Index = v.GroupByExpressions.Count });
                    break;
                // The batch arguments here are empty, whereas Telerik's carry the commands for the
                // edited rows.
                case "BatchEdit": OnBatchEditCommand(new GridBatchEditingEventArgs()); break;
                case ExportToExcelCommandName: IsExporting = true; break;
            }
            Rebind();
        }

        /// <summary>After an export command (items built again with IsExporting set) writes the data cells out as an HTML table for Excel.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (!IsExporting)
            {
                base.Render(writer);
                return;
            }
            var cols = Columns.Where(c => c.Visible && c.Exportable).ToList();
            var table = new ExportTable();
            var es = new ExportStructure();
            es.Tables.Add(table);
            var cells = new List<TableCell>();
            foreach (var d in Items)
                foreach (var c in cols)
                {
                    var cell = d[c.UniqueName];
                    OnExcelExportCellFormatting(new ExcelExportCellFormattingEventArgs(c, cell));
                    object v = c is GridBoundColumn b && b.DataField != "" ? DataBinder.Eval(d.DataItem, b.DataField)
                        : System.Web.HttpUtility.HtmlDecode(cell.Text != "" ? cell.Text : string.Concat(cell.Controls.OfType<ITextControl>().Select(t => t.Text)));
                    table.Cells.Add(new ExportCell { Value = v is DBNull ? null : v });
                    cells.Add(cell);
                }
            OnInfrastructureExporting(new GridInfrastructureExportingEventArgs(es));

            var sb = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body><table><tr>");
            cols.ForEach(c => sb.Append("<th>").Append(c.HeaderText).Append("</th>"));
            for (int i = 0; i < cells.Count; i++)
            {
                if (i % cols.Count == 0) sb.Append("</tr><tr>");
                var x = table.Cells[i];
                if (!string.IsNullOrEmpty(x.Format)) cells[i].Style["mso-number-format"] = x.Format;
                sb.Append("<td style=\"").Append(GridText.Enc(cells[i].Style.Value)).Append("\">").Append(GridText.Enc(Convert.ToString(x.Value))).Append("</td>");
            }
            sb.Append("</tr></table></body></html>");
            var r = Page.Response;
            r.Clear();
            r.ContentType = "application/vnd.ms-excel";
            r.ContentEncoding = Encoding.UTF8;
            r.AddHeader("Content-Disposition", "attachment; filename=" + ID + ".xls");
            r.Write(sb.ToString());
            r.End();
        }

        /// <summary>The view's table, then the client settings as given, as JSON.</summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            base.RenderContents(w);
            w.Write("<script type=\"text/javascript\">window['" + ClientID + "_ClientSettings'] = " + new JavaScriptSerializer().Serialize(ClientSettings) + ";</script>");
        }
    }
}
