/*
 * A RadGrid column that shows one icon per row from a numeric or boolean data field and filters on
 * it through a three-state toggle. On the server, InitializeCell adds a Label to each bound cell
 * and OnDataBindColumn picks its icon class and tooltip. With ClientBinding set, Initialize also
 * installs a script that draws icons as rows are bound on the client. SetupFilterControls builds
 * the toggle and a filter button whose script calls the client filter.
 * GetCurrentFilterValueFromControl and SetCurrentFilterValueToControl convert between the toggle
 * state and the column's filter value and function. The column's flags live in ViewState.
 */
using AlriDor.Obecne;
using AlriDor.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace AlriDor.WebControls
{
    public class GridMESColumn : Telerik.Web.UI.GridColumn, Telerik.Web.UI.IGridDataColumn
    {
        /// <summary>Gets or sets if filtering must be enabled on the GridMESColumn.</summary>
        /// <value>true if filtering must be enabled.</value>
        [Category("Behavior")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        [Description("AllowFiltering")]
        public virtual bool AllowFiltering
        {
            get
            {
                // An unset ViewState entry means filtering is on. The setter notifies the column
                // through OnColumnChanged.
                object obj = this.ViewState["_af"];
                if (obj == null)
                    return true;
                return (bool)obj;
            }
            set
            {
                this.ViewState["_af"] = value;
                this.OnColumnChanged();
            }
        }

        /// <summary>Gets or sets if sorting must be enabled on the GridMESColumn.</summary>
        /// <value>true if sorting must be enabled.</value>
        [Category("Behavior")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        [Description("AllowSorting")]
        public virtual bool AllowSorting
        {
            get
            {
                object obj = this.ViewState["_as"];
                if (obj == null)
                    return true;
                return (bool)obj;
            }
            set
            {
                this.ViewState["_as"] = value;
                this.OnColumnChanged();
            }
        }

        /// <summary>Gets or sets the data field to which the column is bound.</summary>
        /// <value>A String that specifies the name of the field of the data source to which the column is bound.</value>
        [Category("Data")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [TypeConverter(typeof(GridStringArrayConverter))]
        public virtual string DataField
        {
            get
            {
                // Null until assigned. The constructor sets it to "mes".
                return (string)this.ViewState[nameof(DataField)];
            }
            set
            {
                this.ViewState[nameof(DataField)] = value;
                this.OnColumnChanged();
            }
        }

        /// <summary>
        /// Turning AllowSorting off also makes the column unsortable.
        /// </summary>
        protected override bool Sortable => this.AllowSorting;

        [Description("ClientBinding")]
        [Category("Behavior")]
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        public virtual bool ClientBinding
        {
            get
            {
                object obj = ViewState["_cb"];
                if (obj == null)
                    return false;
                return (bool)obj;
            }
            // Unlike the other setters here, this one does not call OnColumnChanged.
            set => ViewState["_cb"] = value;
        }

        /// <summary>
        /// These texts are read through ReadGlobalResource.ZmenaTextu on every access, not stored.
        /// </summary>
        private string textHeader => Obecne.ReadGlobalResource.ZmenaTextu("[%MES%]");
        private string textHeaderTooltip => Obecne.ReadGlobalResource.ZmenaTextu("[%Mimoevidenční stav%]");
        private string textFilterImageTooltip => Obecne.ReadGlobalResource.ZmenaTextu("[%Aplikovat filtr%]");
        private string textJeMes => Obecne.ReadGlobalResource.ZmenaTextu("[%Je v mimoevidenčním stavu%]");
        private string textJeMesCast => Obecne.ReadGlobalResource.ZmenaTextu("[%Je v mimoevidenčním stavu některým pracovním poměrem%]");
        private string textToggleJeMes => Obecne.ReadGlobalResource.ZmenaTextu("[%Jen mimo evidenci%]");
        private string textToggleNeniMes => Obecne.ReadGlobalResource.ZmenaTextu("[%Jen v evidenci%]");
        private string textToggleVsichni => Obecne.ReadGlobalResource.ZmenaTextu("[%Všichni%]");

        public GridMESColumn()
          : base()
        {
            DataField = "mes";
            HeaderText = textHeader;
            UniqueName = "mes";
            // DataType stays decimal unless the page overrides it. Rendering and filtering take
            // different paths when it is typeof(bool).
            DataType = typeof(decimal);
            AllowFiltering = true;
            AllowSorting = true;
            SortExpression = "mes";
            HeaderStyle.CssClass = "ksMES";
            ItemStyle.CssClass = "ksMES";
            HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            FooterStyle.HorizontalAlign = HorizontalAlign.Center;
            FilterImageToolTip = textFilterImageTooltip;
            HeaderTooltip = textHeaderTooltip;
        }

        /// <summary>Returns a new instance of the GridMESColumn object that has the properties of the current instance.</summary>
        /// <returns>An object that specifies a column of the RadGrid control.</returns>
        public override GridColumn Clone()
        {
            GridMESColumn gridMesColumn = new GridMESColumn();
            // The data field, filtering, sorting and client-binding flags are copied on top of the
            // base properties.
            gridMesColumn.CopyBaseProperties(this);
            return gridMesColumn;
        }

        protected override void CopyBaseProperties(GridColumn fromColumn)
        {
            base.CopyBaseProperties(fromColumn);
            // fromColumn must be a GridMESColumn; any other column type makes this cast throw
            // InvalidCastException.
            GridMESColumn gridMesColumn = (GridMESColumn)fromColumn;
            this.DataField = gridMesColumn.DataField;
            this.AllowFiltering = gridMesColumn.AllowFiltering;
            this.AllowSorting = gridMesColumn.AllowSorting;
            this.ClientBinding = gridMesColumn.ClientBinding;
        }

        public override IDictionary GetCustomPropertyDataFields(object dataItemInstance)
        {
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            // DataField is the only data field this column reports.
            Telerik.Web.UI.GridColumn.AddSubPropertyFieldInfo(hashtable, this.DataField, dataItemInstance);
            return hashtable;
        }

        /// <summary>
        /// With DataField "mes" this yields "mes Group By mes".
        /// </summary>
        public override string GetDefaultGroupByExpression() => DataField + " Group By " + DataField;

        protected override string GetFilterDataField() => DataField;

        public override void Initialize()
        {
            base.Initialize();
            // Without ClientBinding, the server-side Label path in InitializeCell renders the
            // icons.
            if (!ClientBinding) return;
            // This assignment replaces any OnColumnCreated handler already set on the grid.
            // Doubled braces are literal braces for String.Format. {0} is the unique name, {1} the
            // data field, and {2} to {5} the titles and icon classes. For each client row the
            // script clears the cell. A value of 1 or more gets fi-delete-user, a value between 0
            // and 1 gets fi-chart-pie-alt, and zero, negative or null leave the cell empty.
            Owner.OwnerGrid.ClientSettings.ClientEvents.OnColumnCreated = String.Format("function (sender, args) {{ if (args.get_column().get_uniqueName() == '{0}') {{sender.add_rowDataBound(function (grid, e) {{var cell = e.get_item().get_cell('{0}');cell.innerHTML = '';var value = e.get_dataItem()['{1}'];if (value != null) {{var t, c;if (value >= 1 ) {{t = '{2}';c = '{3}';}}else {{if (value > 0) {{t = '{4}';c = '{5}';}}}}if (c) {{var span = '<span title=\"#=title#\" class=\"#=class#\"></span>';span = span.replace(/#=class#/g, c);span = span.replace(/#=title#/g, t);cell.innerHTML = span;}}}}}});}}}}", UniqueName, DataField, textJeMes, "fi fi-delete-user", textJeMesCast, "fi fi-chart-pie-alt");
        }

        private GridItem getBindingParentItem(Control control)
        {
            // Climbs the naming-container chain until the control's naming container is a
            // GridItem, the row whose DataItem is being bound.
            if (control.Parent != null && control.NamingContainer is GridItem)
                return (GridItem)control.NamingContainer;

            return getBindingParentItem(control.NamingContainer);
        }

        protected virtual void OnDataBindColumn(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            object dataItem = getBindingParentItem(label).DataItem;
            object obj = null;

            try
            {
                // Any failure in Eval, such as a missing field, is swallowed and leaves obj null,
                // so the label stays blank.
                obj = DataBinder.Eval(dataItem, DataField);
            }
            catch
            {
            }

            if (obj != null)
            {
                if (obj is decimal)
                {
                    decimal mes = (decimal)obj;
                    // Exactly 1 gets the full icon. Another positive value, such as 0.5, gets the
                    // partial icon. Zero or less gets none here.
                    if (mes == decimal.One)
                    {
                        label.CssClass = "fi fi-delete-user";
                        label.ToolTip = this.textJeMes;
                    }
                    else if (mes > decimal.Zero)
                    {
                        label.CssClass = "fi fi-chart-pie-alt";
                        label.ToolTip = this.textJeMesCast;
                    }
                }

                if (obj is bool)
                {
                    // A bool value with DataType left as decimal throws here and stops data
                    // binding.
                    if (this.DataType != typeof(bool))
                    {
                        throw new Exception("Pokud je sloupec GridMESColumn připojen na datový sloupec typu boolean musíš v definici sloupečku uvést DataType=\"System.Boolean\"");
                    }

                    if ((bool)obj == true)
                    {
                        label.CssClass = "fi fi-delete-user";
                        label.ToolTip = this.textJeMes;
                    }
                }
                else if (Extensions.ObjectExtensions.TryParse(obj, out Int32 mesVal, true) && mesVal > 0)
                {
                    // Reached for any non-bool value, decimals included, that the project's
                    // TryParse turns into a positive Int32.
                    label.CssClass = "fi fi-delete-user";
                    label.ToolTip = this.textJeMes;
                }
            }
        }

        public override void PrepareCell(TableCell cell, GridItem item)
        {
            base.PrepareCell(cell, item);
            GridDataItem gridDataItem = item as GridDataItem;
            // Adds a non-breaking space when the first Label got no icon class, so the cell still
            // has content.
            if (gridDataItem != null && cell.Controls.Count > 0 && cell.Controls[0] is Label && string.IsNullOrEmpty((cell.Controls[0] as Label).CssClass))
                cell.Controls.Add(new LiteralControl("&nbsp;"));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Unknown exception can be thrown.")]
        public override void InitializeCell(TableCell cell, int columnIndex, GridItem inItem)
        {
            base.InitializeCell(cell, columnIndex, inItem);
            // Items that are not data-bound get no label.
            if (!inItem.IsDataBound)
                return;

            // The ID becomes "icon" plus UniqueName, for example "iconmes".
            Label label = new Label()
            {
                ID = string.Format("icon{0}", UniqueName),
            };

            // With no DataField the label is still added but never bound, so it stays empty.
            if (!string.IsNullOrEmpty(DataField))
                label.DataBinding += new EventHandler(this.OnDataBindColumn);

            cell.Controls.Add(label);
        }

        protected override string GetCurrentFilterValueFromControl(TableCell cell)
        {
            // For bool data, GreaterThan maps to "true" and EqualTo to "false". A missing toggle
            // or NoFilter gives an empty value.
            if (this.DataType == typeof(bool))
            {
                List<RadToggleButton> list = cell.FindControlRecursive<RadToggleButton>();
                RadToggleButton radToggleButton = (list != null ? list.FirstOrDefault() : null);
                if (radToggleButton != null)
                {
                    switch (radToggleButton.SelectedToggleState.Value)
                    {
                        case "GreaterThan":
                            return "true";
                        case "EqualTo":
                            return "false";
                    }
                }

                return "";
            }

            // For other types the value is always "0". The filter function, GreaterThan or
            // EqualTo, carries the choice, matching the "0" that the client script sends.
            return "0";
        }

        protected override void SetCurrentFilterValueToControl(TableCell cell)
        {
            List<RadToggleButton> list = cell.FindControlRecursive<RadToggleButton>();
            RadToggleButton radToggleButton = (list != null ? list.FirstOrDefault() : null);
            if (radToggleButton != null)
            {
                if (this.DataType == typeof(bool))
                {
                    // "true" selects GreaterThan and "false" selects EqualTo. Any other value
                    // selects NoFilter, each with its tooltip.
                    if (this.CurrentFilterValue != "true")
                    {
                        if (this.CurrentFilterValue != "false")
                        {
                            radToggleButton.SetSelectedToggleStateByValue(GridKnownFunction.NoFilter.ToString());
                            radToggleButton.ToolTip = textToggleVsichni;
                        }
                        else
                        {
                            radToggleButton.SetSelectedToggleStateByValue(GridKnownFunction.EqualTo.ToString());
                            radToggleButton.ToolTip = textToggleNeniMes;
                        }
                    }
                    else
                    {
                        radToggleButton.SetSelectedToggleStateByValue(GridKnownFunction.GreaterThan.ToString());
                        radToggleButton.ToolTip = textToggleJeMes;
                    }
                }
                else
                {
                    // For non-bool data the toggle state is named after the filter function. A
                    // function other than the three handled below gets an empty tooltip.
                    radToggleButton.SetSelectedToggleStateByValue(this.CurrentFilterFunction.ToString());
                    switch (this.CurrentFilterFunction)
                    {
                        case Telerik.Web.UI.GridKnownFunction.EqualTo:
                            radToggleButton.ToolTip = this.textToggleNeniMes;
                            return;
                        case Telerik.Web.UI.GridKnownFunction.NoFilter:
                            radToggleButton.ToolTip = this.textToggleVsichni;
                            return;
                        case Telerik.Web.UI.GridKnownFunction.GreaterThan:
                            radToggleButton.ToolTip = this.textToggleJeMes;
                            return;
                    }
                    radToggleButton.ToolTip = "";
                }
            }
        }

        protected override void SetupFilterControls(TableCell cell)
        {
            // A FilterTemplate replaces the whole default toggle and button UI.
            if (this.FilterTemplate != null)
            {
                this.FilterTemplate.InstantiateIn(cell);
            }
            else
            {
                RadToggleButton toggle = new RadToggleButton();
                toggle.ID = string.Format("RTB_{0}_f", UniqueName);
                // Without postback, a toggle click only changes its state; filtering happens when
                // the filter button is clicked.
                toggle.AutoPostBack = false;
                {
                    // The order NoFilter, GreaterThan, EqualTo must match indices 0, 1 and 2 in
                    // the client tooltip switch below.
                    toggle.ToggleStates.AddRange(
                        new List<ButtonToggleState>(){
                            new ButtonToggleState() { Value = "NoFilter" },
                            new ButtonToggleState() { Value = "GreaterThan" },
                            new ButtonToggleState() { Value = "EqualTo" }
                        }
                    );

                    toggle.ToggleStates[0].Icon.CssClass = "fi fi-user";
                    toggle.ToggleStates[1].Icon.CssClass = "fi fi-delete-user";
                    toggle.ToggleStates[2].Icon.CssClass = "fi fi-user-time";

                    toggle.OnClientToggleStateChanged = "function(sender, args) {" +
                        "var i = sender.get_selectedToggleStateIndex();"
                        + "switch (i) {"
                        + "case 0: sender.set_toolTip('" + textToggleVsichni + "'); break;"
                        + "case 1: sender.set_toolTip('" + textToggleJeMes + "'); break;"
                        + "case 2: sender.set_toolTip('" + textToggleNeniMes + "'); break;"
                        + "}"
                        + "}";
                };

                // The toggle is placed in the cell before its ClientID is read for the onclick
                // script, so that ID includes the cell's naming containers.
                cell.Controls.Add(toggle);

                Button filterImage = new ElasticButton("t-font-icon rgIcon rgFilterIcon")
                {
                    CssClass = "t-button rgActionButton ",
                    Text = FilterImageToolTip
                };

                if (Owner.OwnerGrid.EnableAriaSupport)
                {
                    filterImage.Attributes.Add("aria-label", FilterImageToolTip);
                }

                // The trailing space in the first CssClass makes this "t-button rgActionButton
                // rgFilter". rgFiltered is then appended while a filter is active.
                filterImage.CssClass += "rgFilter";
                _toggleColumnFilteredClass(filterImage);
                filterImage.ToolTip = FilterImageToolTip;
                filterImage.ID = String.Format("B_{0}_f", UniqueName);
                // The script defers with setTimeout, reads the toggle's state and calls filter on
                // the owner table view ({0}) for column {1}. Returning false stops the button's
                // own postback. For bool data, GreaterThan sends "true" with EqualTo, EqualTo
                // sends "false" with EqualTo, and anything else sends "" with NoFilter. Other
                // types send "0" with the state as the function, so GreaterThan keeps values above
                // 0.
                filterImage.Attributes["onclick"] = String.Format(
                    "setTimeout (function () {{var toggleState = $find(\"{2}\").get_selectedToggleState().get_value();"
                    + (DataType == typeof(bool)
                        ? "var fVal, fFunc;"
                           + "switch (toggleState) {{"
                           + "case \"GreaterThan\": fVal = \"true\"; fFunc = \"EqualTo\"; break;"
                           + "case \"EqualTo\": fVal = \"false\"; fFunc = \"EqualTo\"; break;"
                           + "default: fVal = \"\"; fFunc = \"NoFilter\"; break;}}"
                           + "$find(\"{0}\").filter(\"{1}\", fVal, fFunc);"
                        : "$find(\"{0}\").filter(\"{1}\", \"0\", toggleState);")
                    + "}}, 0);return false;",
                    Owner.ClientID,
                    UniqueName,
                    toggle.ClientID);

                cell.Controls.Add(filterImage);
            }
        }

        private void _toggleColumnFilteredClass(
          Button filterImage)
        {
            if (this.CurrentFilterFunction == GridKnownFunction.NoFilter)
            {
                filterImage.CssClass = filterImage.CssClass.Replace("rgFiltered", string.Empty).Trim();
            }
            else
            {
                filterImage.CssClass = filterImage.CssClass + " " + "rgFiltered";
            }
        }

        public override bool SupportsFiltering()
        {
            return this.AllowFiltering;
        }

        public string GetActiveDataField()
        {
            // Exposes the protected filter field, which is DataField.
            return this.GetFilterDataField();
        }
    }
}
