/*
 * Composite control that lays out two TRadDatePicker children, Od and Do, in one table row, with
 * optional labels in front of them. Both pickers post back on change. Their server handlers copy
 * the new date into the picker and, when ParenRadGridID names a TRadGrid on the page, into that
 * grid's Datum. They can then rebind the grid, and finally raise the one shared
 * SelectedDateChanged event. At PreRender a linked grid's dates are copied back into the pickers,
 * so the grid's dates are what gets rendered. A client script is registered at PreRender for the
 * date-selected event of both pickers. It keeps Od no later than Do and writes both dates onto the
 * grid element as attributes.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using AlriDor.Obecne;
using AlriDor;

namespace AlriDor.WebControls
{
    [ToolboxData("<{0}:TRadDatePickerInterval Runat=\"server\" ></{0}:TRadDatePickerInterval>")]
    [ParseChildren(true), PersistChildren(false)]
    [DefaultEvent("SelectedDateChanged")]
    [DefaultProperty("SelectedDate")]
    [Description("KS-program Kontrolka pro interval datumů")]
    [ControlValueProperty("SelectedDate")]
    public class TRadDatePickerInterval : CompositeControl
    {
        /// <summary>
        /// Set only through ParenRadGridID, whose setter ignores blank values; while it is blank,
        /// no grid is looked up anywhere.
        /// </summary>
        string _parentGridId;
        /// <summary>
        /// The pickers are created along with the control, so the constructor can attach handlers
        /// before CreateChildControls adds them to the tree.
        /// </summary>
        private TRadDatePicker _pickerOd = new TRadDatePicker();
        private TRadDatePicker _pickerDo = new TRadDatePicker();

        /// <summary>
        /// Label texts. CreateChildControls adds the label cells only when at least one of these is
        /// not blank.
        /// </summary>
        string _textOd = "[%Od%]:";
        string _textDo = "[%Do%]:";

        public TRadDatePickerInterval()
        {
            _pickerOd.SelectedDateChanged += _pickerOd_SelectedDateChanged;
            // Postback is on by default so that the server-side handlers run on every change; the
            // AutoPostBack property can switch it off for both pickers.
            _pickerOd.AutoPostBack = true;
            _pickerDo.SelectedDateChanged += _pickerDo_SelectedDateChanged;
            _pickerDo.AutoPostBack = true;
        }

        private void _pickerOd_SelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
        {
            // Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu
            if (!string.IsNullOrWhiteSpace(_parentGridId))
            {
                // The grid is looked up again on every change. If no TRadGrid with that ID is
                // found, only the picker and the event are updated.
                TRadGrid grid = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                if (grid != null)
                {
                    // The grid's date is set before any Rebind, so the rebind already uses the new
                    // value.
                    grid.Datum.SelectedDatumOd = e.NewDate;
                    grid.SetSave();

                    // The getter is true only when both pickers post back, so turning off either
                    // picker's AutoPostBack also stops the rebind.
                    if (this.AutoPostBack == true)
                        grid.Rebind();
                }
            }
            // This writes back into the picker that just changed; a null NewDate (a cleared
            // picker) clears it.
            SelectedDateOd = e.NewDate;
            // Raised last, after the picker and any grid are updated. Handlers receive this
            // control as sender, not the picker that changed.
            OnSelectedDateChangedOd(sender, e);
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Behavior")]
        [Browsable(true),
         Description("TRadDatePicker Od"),
         NotifyParentProperty(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TRadDatePicker PickerOd
        {
            get { return this._pickerOd; }
        }


        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Behavior")]
        [Browsable(true),
         Description("TRadDatePicker Do"),
         NotifyParentProperty(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TRadDatePicker PickerDo
        {
            get { return this._pickerDo; }
        }

        /// <summary>
        /// Reads the same event key as OnSelectedDateChangedDo, so SelectedDateChanged subscribers
        /// are called for changes in either picker.
        /// </summary>
        protected virtual void OnSelectedDateChangedOd(object sender, SelectedDateChangedEventArgs e)
        {
            var handler = (SelectedDateChangedEventHandler)Events[_eventSelectedDateChanged];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void _pickerDo_SelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
        {
            // Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu
            if (!string.IsNullOrWhiteSpace(_parentGridId))
            {
                TRadGrid grid = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                if (grid != null)
                {
                    grid.Datum.SelectedDatumDo = e.NewDate;
                    grid.SetSave();

                    if (this.AutoPostBack == true)
                        grid.Rebind();
                }
            }
            // Same order as the Od handler: grid date first, then the picker, then the shared
            // event.
            SelectedDateDo = e.NewDate;
            OnSelectedDateChangedDo(sender, e);
        }

        protected virtual void OnSelectedDateChangedDo(object sender, SelectedDateChangedEventArgs e)
        {
            var handler = (SelectedDateChangedEventHandler)Events[_eventSelectedDateChanged];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region registrace eventu
        /// <summary>
        /// One static key for all instances; the handler list itself lives in each control's own
        /// Events collection.
        /// </summary>
        private static readonly object _eventSelectedDateChanged = new object();

        /// <summary>
        /// Raised when either picker's date changes.
        /// </summary>
        public event SelectedDateChangedEventHandler SelectedDateChanged
        {
            add { Events.AddHandler(_eventSelectedDateChanged, value); }
            remove { Events.RemoveHandler(_eventSelectedDateChanged, value); }
        }
        #endregion

        #region Propertis
        /// <summary>
        /// Získá nebo nastaví datum pro období Od.
        /// </summary>
        [Category("Behavior")]
        public DateTime? SelectedDateOd
        {
            get
            {
                if (_pickerOd.SelectedDate.HasValue)
                    return _pickerOd.SelectedDate.Value;
                else
                    return null;
            }

            // A null value clears the picker.
            set
            {
                _pickerOd.SelectedDate = value;
            }
        }

        /// <summary>
        /// Získá nebo nastaví datum pro období Do.
        /// </summary>
        [Category("Behavior")]
        public DateTime? SelectedDateDo
        {
            get
            {
                if (_pickerDo.SelectedDate.HasValue)
                    return _pickerDo.SelectedDate.Value;
                else
                    return null;
            }

            // The same rule as SelectedDateOd applies: assigning null clears the picker.
            set
            {
                _pickerDo.SelectedDate = value;
            }
        }


        /// <summary>
        /// Nastaví text zobrazený před výběrem "Od"
        /// </summary>
        [Category("Behavior"), DefaultValue("[%Od%]:")]
        public string TextOd
        {
            // Write-only; the text is used only when CreateChildControls builds the label cells.
            set
            {
                this._textOd = value;
            }
        }
        /// <summary>
        /// Nastaví text zobrazený před výběrem "Do"
        /// </summary>
        [Category("Behavior"), DefaultValue("[%Do%]:")]
        public string TextDo
        {
            set
            {
                this._textDo = value;
            }
        }

        #endregion

        #region Vlastnosti naslouchnou zebru TradGrid
        /// <summary>
        /// Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu
        /// </summary>
        [Description("Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu")]
        [Category("Behavior"), DefaultValue(true)]
        public string ParenRadGridID
        {
            get
            {
                return _parentGridId;
            }
            set
            {
                // Blank or null values are ignored and the earlier ID stays. For example,
                // assigning "" after "GridA" leaves "GridA" in place.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _parentGridId = value;
                }
            }
        }


        [Category("Behavior"), DefaultValue(true)]
        public bool AutoPostBack
        {
            get
            {
                // Reports true only if both pickers post back, though each picker can still be set
                // separately through PickerOd or PickerDo.
                return _pickerOd.AutoPostBack && _pickerDo.AutoPostBack;
            }

            set
            {
                _pickerOd.AutoPostBack = value;
                _pickerDo.AutoPostBack = value;
            }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Skipped in the designer, where Page and request state are not available.
            if (!this.DesignMode)
            {
                // set initial regresh value
                if (!this.Page.IsPostBack)
                {
                    // On the first request both pickers start at the current date and time; on
                    // postbacks they keep their posted values.
                    _pickerOd.SelectedDate = DateTime.Now;
                    _pickerDo.SelectedDate = DateTime.Now;
                }

                _pickerOd.ID = "PickerOd";
                _pickerDo.ID = "PickerDo";
                _pickerOd.Width = new Unit(130);
                _pickerDo.Width = new Unit(130);
                // Typing into the date inputs is blocked, so dates change only through the
                // pickers' own selection.
                _pickerOd.DateInput.ReadOnly = true;
                _pickerDo.DateInput.ReadOnly = true;
            }
            base.OnInit(e);
        }


        protected override void OnPreRender(EventArgs e)
        {       
            base.OnPreRender(e);

            // Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu
            if (!string.IsNullOrWhiteSpace(_parentGridId))
            {
                TRadGrid grid = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                if (grid != null)
                {
                    // A linked grid overrides whatever the pickers hold, on every render and
                    // including null dates, so the grid's Datum decides what is shown.
                    _pickerOd.SelectedDate = grid.Datum.SelectedDatumOd;
                    _pickerDo.SelectedDate = grid.Datum.SelectedDatumDo;
                }
            }
            else
            {
                if (SelectedDateOd.HasValue)
                    _pickerOd.SelectedDate = SelectedDateOd;
                if (SelectedDateDo.HasValue)
                    _pickerDo.SelectedDate = SelectedDateDo;

            }

            /*nenabininduj se do onSelectionChanged, ale volá se samo se z javascriptu*/
            _pickerOd.ClientEvents.OnDateSelected = this.ID + "_OnDateSelected";
            _pickerDo.ClientEvents.OnDateSelected = this.ID + "_OnDateSelected";

            // Javascript
            if (!DesignMode && this.Page.ClientScript.IsClientScriptBlockRegistered("TRadDatePickerInterval") == false)
            {
                TRadGrid grid = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                // grid_id is declared inside this control's function: the grid's client ID when a
                // grid is found, else undefined. The client function checks typeof grid_id to
                // decide whether to copy dates onto the grid element.
                string gridId = grid != null ? "'" + grid.ClientID + "'" : "undefined";

                // The script finds which picker fired by checking whether the element id contains
                // "PickerOd", the server ID set in OnInit. If Od is later than Do, it moves the
                // other picker to match. Example: with Do on the 5th, picking the 10th in Od moves
                // Do to the 10th, while picking the 3rd in Do when Od is the 5th moves Od to the
                // 3rd. Dates are copied to the grid element as yyyy-MM-dd strings.
                string scriptText =
                        "function " + this.ID + "_OnDateSelected" +
                        "(sender, eventArgs) {" + "\n" +
                    "var grid_id = " + gridId + ";" + "\n" +
                    "var datePicker_od = $find('" + _pickerOd.ClientID + "');" + "\n" +
                    "var datePicker_do = $find('" + _pickerDo.ClientID + "');" + "\n" +

                    "var newDate_od = datePicker_od.get_selectedDate();" + "\n" +
                    "var newDate_do = datePicker_do.get_selectedDate();" + "\n" +

                    "var str = sender._element.id;" + "\n" +

                "if (  str.indexOf('PickerOd') > -1 ) \n" +
                "{\n" +
                 "if( newDate_od > newDate_do )\n" +
                 "{\n" +
                "datePicker_do.set_selectedDate(newDate_od);" + "\n" +
                "}\n" +
                "}\n" +
                " else\n" +
                "{\n" +
                 "if( newDate_od > newDate_do )\n" +
                 "{\n" +
                "datePicker_od.set_selectedDate(newDate_do);" + "\n" +
                "}\n" +
                "}\n" +

                "var minDate_od = datePicker_od.get_minDate();" + "\n" +
                "var maxDate_do = datePicker_do.get_maxDate();" + "\n" +

                    " if (typeof grid_id !== 'undefined') {" + "\n" +

                      "var grid = $find(grid_id);  "  + "\n" +
                      "var datumOd = datePicker_od.get_dateInput().get_selectedDate().format('yyyy-MM-dd'); " + "\n" +
                      "var datumDo = datePicker_do.get_dateInput().get_selectedDate().format('yyyy-MM-dd'); " + "\n" +
 
                      "grid.get_element().setAttribute('datumOd', datumOd ); " + "\n" +
                      "grid.get_element().setAttribute('datumDo', datumDo ); " + "\n" +

                      "}" + "\n" +

                    "}";

                // Registered through ScriptManager under this control's ID as key, so it is also
                // emitted during partial postbacks; the final true makes the call wrap the text in
                // script tags.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), this.ID, scriptText, true);
            }
        }

        protected override void CreateChildControls()
        {

            // Builds a single row in this order: Od label cell, Od picker, Do label cell, Do
            // picker. If only one text is set, the other label cell is still added, holding a
            // label with blank text.
            base.CreateChildControls();
            
            Table table = new Table();


            // Sets both picker widths to 115 pixels here, while OnInit assigns them 130.
            _pickerDo.Width = Unit.Pixel(115);
            _pickerOd.Width = Unit.Pixel(115);

            TableRow row = new TableRow();
            TableCell cellTextOd = new TableCell();
            TableCell cellPickerOd = new TableCell();
            TableCell cellTextDo = new TableCell();
            TableCell cellPickerDo = new TableCell();
            table.CssClass = "colapsedTable";

            cellPickerOd.Controls.Add(_pickerOd);
            cellPickerDo.Controls.Add(_pickerDo);

            if (!string.IsNullOrWhiteSpace(_textOd) || !string.IsNullOrWhiteSpace(_textDo))
            {
                TLabel labelOd = new TLabel();
                labelOd.ID = "labelObdobiOd";
                labelOd.Text = _textOd;
                labelOd.Style.Add(HtmlTextWriterStyle.PaddingLeft, "0px");
                labelOd.Style.Add(HtmlTextWriterStyle.PaddingRight, "6px");
                cellTextOd.Controls.Add(labelOd);

                TLabel labelDo = new TLabel();
                labelDo.ID = "labelObdobiDo";
                labelDo.Text = _textDo;
                labelDo.Style.Add(HtmlTextWriterStyle.PaddingLeft, "0px");
                labelDo.Style.Add(HtmlTextWriterStyle.PaddingRight, "6px");
                cellTextDo.Controls.Add(labelDo);
            }
            if (!string.IsNullOrWhiteSpace(_textOd) || !string.IsNullOrWhiteSpace(_textDo))
                row.Cells.Add(cellTextOd);
            row.Cells.Add(cellPickerOd);
            if (!string.IsNullOrWhiteSpace(_textOd) || !string.IsNullOrWhiteSpace(_textDo))
                row.Cells.Add(cellTextDo);
            row.Cells.Add(cellPickerDo);
            table.Rows.Add(row);
            // The pickers join the control tree only here, through the table, so their client IDs
            // used in the script above depend on this nesting.
            this.Controls.Add(table);
        }
    }
}
