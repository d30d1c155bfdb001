/*
 * A RadDatePicker with a shared date format "d.M.yyyy". An app setting named "DateFormat_" plus
 * the culture name can replace that format. The picker sets MinDate to 1960, a width of 110 and,
 * outside design mode, special calendar days for five years either side of today. It can add a
 * required validator. When ParenRadGridID names a TRadGrid, the picker copies the grid's date
 * before rendering and registers a client script that writes the chosen date into the grid's
 * datumOd and datumDo attributes. On a server date change it writes the date back to the grid.
 */
using System.Web.UI;
using System;
using Telerik.Web.UI.Calendar;
using Telerik.Web.UI;
using System.ComponentModel;
using AlriDor.Dochazka;
using AlriDor.Funkce;
using System.Drawing;

namespace AlriDor.WebControls
{
    public class TRadDatePicker : RadDatePicker
    {
        private bool _validace;
        private string _parentGridId;

        [DefaultValue(false)]
        [Category("Behavior")]
        public bool Validace
        {
            get { return _validace; }
            set { _validace = value; }
        }

        /// <summary>
        /// Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu
        /// </summary>
        [DefaultValue(null)]
        [Category("Behavior")]
        [Description("Pokud je přiřazen k nějakému RadGridu, tak pri změně data bude čerpat nastavení a nastavovat datum daného rad gridu")]
        public string ParenRadGridID
        {
            get { return _parentGridId; }
            // Blank or whitespace values are ignored, so once a grid is linked, this setter cannot
            // clear the link.
            set { if (!string.IsNullOrWhiteSpace(value)) { _parentGridId = value; } }
        }

        [DefaultValue("[%Povinná položka%]")]
        [Category("Behavior")]
        public string ValidatorMessage
        {
            get { return _validatorMessage; }
            set { _validatorMessage = value; }
        }

        /// <summary>
        /// The validator always exists, but OnInit adds it only if Validace is already true at that
        /// point, so Validace has to be set from markup or before Init.
        /// </summary>
        private TRequiredValidator _validator = new TRequiredValidator();
        private string _validatorMessage = "[%Povinná položka%]";


        public TRadDatePicker()
        {
            string dateFormat = "d.M.yyyy";//Slouží pro jednotný formát datumu
            this.DateInput.DateFormat = dateFormat;
            this.DateInput.DisplayDateFormat = dateFormat;
            this.MinDate = new DateTime(1960, 1, 1);

            string dateFormat_culture = AppConfiguration.GetAppSetting<string>("DateFormat_" + this.Culture.Name, string.Empty);
            // An empty setting keeps "d.M.yyyy" for both the edit format and the display format.
            if (dateFormat_culture != string.Empty)
            {
                this.DateInput.DateFormat = dateFormat_culture;
                this.DateInput.DisplayDateFormat = dateFormat_culture;
            }
            // An int converts to a Unit in pixels.
            this.Width = 110;
        }

        /// <summary>
        /// Vkládání specialních dnu do kalendare
        /// Pokud je vyvolán Page.UnloadEvents, vložením prasknou udalosti obrazovky !!
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!this.DesignMode)
            {
                DateTime odDate = DateTime.Now.Date.AddYears(-5);
                DateTime doDate = DateTime.Now.Date.AddYears(5);
                PlanovaciKalendar planKalendar = new PlanovaciKalendar(odDate);
                planKalendar.VzlozSpecalniDnyDoKalendare(this.Calendar, odDate, doDate);

                if (_validace)
                {
                    _validator.ID = this.ID + "_validator";
                    // The validator targets the picker's child input by the ID "dateinput".
                    _validator.ControlToValidate = "dateinput";
                    _validator.ErrorMessage = _validatorMessage;
                    _validator.ForeColor = Color.Red;
                    this.Controls.Add(_validator);
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (!string.IsNullOrWhiteSpace(_parentGridId))
            {
                TRadGrid parent = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                if (parent != null)
                {
                    // Each pre-render replaces the picker's date with the grid's date, going
                    // through the clamping SelectedDate setter.
                    this.SelectedDate = parent.Datum.SelectedDatum;
                }
            }

            if (!this.DesignMode)
            {
                // Each picker linked to a grid registers its own block and function, named by its
                // client ID, with its grid and picker client IDs baked into the script.
                if (!this.Page.ClientScript.IsClientScriptBlockRegistered("TRadDatePicker" + this.ClientID))
                {
                    string script = "";
                    // Without a linked grid, script stays empty and nothing is registered.
                    if (!string.IsNullOrWhiteSpace(_parentGridId))
                    {
                        TRadGrid parent = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                        if (parent != null)
                        {
                            script = "function TRadDatePickerSelected" + this.ClientID + "() {\n";
                            script += "var grid_id = '" + parent.ClientID + "';\n";
                            script += "var Picker = $find('" + this.ClientID + "');";
                            script += "if (typeof grid_id !== 'undefined') {\n";
                            // When the picker has a date, it is written as yyyy-MM-dd into both
                            // datumOd and datumDo, so the grid's range becomes a single day. A
                            // cleared date empties both attributes.
                            script += "var grid = $find(grid_id); " +
                                "\nvar date = Picker.get_dateInput().get_selectedDate(); \nif (date) { \nvar date = date.format('yyyy-MM-dd'); " +
                                "\ngrid.get_element().setAttribute('datumOd', date ); " +
                                "\ngrid.get_element().setAttribute('datumDo', date ); " +
                                "\n} else {" +
                                "\ngrid.get_element().setAttribute('datumOd', '' ); " +
                                "\ngrid.get_element().setAttribute('datumDo', '' ); " +
                                "\n}\n}";
                            script += "return false;}";
                            // The handler name set here matches the function name in the script,
                            // and both depend on the client ID.
                            this.DateInput.ClientEvents.OnValueChanged = "TRadDatePickerSelected" + this.ClientID;
                        }
                    }
                    // Without a linked grid nothing is registered.
                    if (script != "")
                    {
                        this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "TRadDatePicker" + this.ClientID, script, true);
                    }
                }
            }
        }

        protected override void OnSelectedDateChanged(SelectedDateChangedEventArgs eventArgs)
        {
            base.OnSelectedDateChanged(eventArgs);
            if (!string.IsNullOrWhiteSpace(_parentGridId))
            {
                TRadGrid parent = (TRadGrid)WebControlHelper.FindControlRecursive(this.Page, _parentGridId, typeof(TRadGrid));
                if (parent != null)
                {
                    // NewDate may be null when the date is cleared. SetSave runs on every change,
                    // but Rebind runs only with AutoPostBack.
                    parent.Datum.SelectedDatum = eventArgs.NewDate;
                    parent.SetSave();

                    if (this.AutoPostBack)
                    {
                        parent.Rebind();
                    }
                }
            }
        }

        public override DateTime? SelectedDate
        {
            get
            {
                return base.SelectedDate;
            }
            set
            {
                // A null value is not equal to DateTime.MinValue, so it reaches the else branch.
                // There both comparisons with null are false, and the base date becomes null. A
                // value before the 1960 MinDate is raised to MinDate, and a value after MaxDate is
                // lowered to MaxDate.
                if (value == default(DateTime))
                {
                    base.SelectedDate = null;
                }
                else
                {
                    try
                    {
                        if (value > MaxDate)
                            base.SelectedDate = MaxDate;
                        else if (value < MinDate)
                            base.SelectedDate = MinDate;
                        else
                            base.SelectedDate = value;
                    }
                    catch (Exception)
                    {
                        // If the base setter throws for any reason, the date is left empty instead
                        // of the exception reaching the caller.
                        base.SelectedDate = null;
                    }
                }
            }
        }
    }
}
