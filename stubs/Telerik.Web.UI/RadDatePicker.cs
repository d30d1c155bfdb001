// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Calendar
{
    /// <summary>
    /// These arguments carry only the new date, whereas Telerik's arguments for this event also
    /// carry the old date.
    /// </summary>
    public class SelectedDateChangedEventArgs : EventArgs
    {
        public SelectedDateChangedEventArgs(DateTime? newDate) { NewDate = newDate; }
        public DateTime? NewDate { get; }
    }

    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);
}

namespace Telerik.Web.UI
{
    using Telerik.Web.UI.Calendar;

    public class DateInputClientEvents { public string OnValueChanged { get; set; } }

    public class DatePickerClientEvents { public string OnDateSelected { get; set; } }

    /// <summary>The picker's text input (ID "dateinput"); posts under the picker's UniqueID.</summary>
    [ValidationProperty("Text")]
    public class DateInput : WebControl
    {
        readonly RadDatePicker _picker;

        internal DateInput(RadDatePicker picker) : base(HtmlTextWriterTag.Input) { _picker = picker; ID = "dateinput"; }

        public string DateFormat { get; set; } = "d";
        public string DisplayDateFormat { get; set; } = "d";
        public bool ReadOnly { get; set; }
        /// <summary>
        /// The client event names are only written out as data attributes and are never called,
        /// whereas Telerik calls the named JavaScript functions.
        /// </summary>
        public DateInputClientEvents ClientEvents { get; } = new DateInputClientEvents();

        public string Text => _picker.SelectedDate?.ToString(DisplayDateFormat, _picker.Culture) ?? "";

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute("type", "text");
            w.AddAttribute("name", _picker.UniqueID);
            w.AddAttribute("value", Text);
            if (ReadOnly) w.AddAttribute("readonly", "readonly");
            if (_picker.AutoPostBack) w.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(_picker, ""));
            RadButton.Attr(w, "data-onvaluechanged", ClientEvents.OnValueChanged);
            base.AddAttributesToRender(w);
        }
    }

    /// <summary>A date text input (first child) plus its calendar; the posted text, parsed with DateInput.DateFormat, sets SelectedDate.</summary>
    public class RadDatePicker : WebControl, INamingContainer, IPostBackDataHandler
    {
        public RadDatePicker()
        {
            DateInput = new DateInput(this);
            Controls.Add(DateInput);
            Controls.Add(Calendar);
        }

        public DateInput DateInput { get; }
        public RadCalendar Calendar { get; } = new RadCalendar { ID = "calendar" };
        public DatePickerClientEvents ClientEvents { get; } = new DatePickerClientEvents();
        /// <summary>
        /// MinDate and MaxDate are stored but never checked in this stub, so a posted date outside
        /// them is still accepted; Telerik's picker keeps the date within them.
        /// </summary>
        public DateTime MinDate { get; set; } = DateTime.MinValue;
        public DateTime MaxDate { get; set; } = DateTime.MaxValue;
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public bool AutoPostBack { get; set; }

        public virtual DateTime? SelectedDate
        {
            get => (DateTime?)ViewState["d"];
            set => ViewState["d"] = value;
        }

        public event SelectedDateChangedEventHandler SelectedDateChanged;

        protected virtual void OnSelectedDateChanged(SelectedDateChangedEventArgs e) => SelectedDateChanged?.Invoke(this, e);

        protected override object SaveViewState()
        {
            // A date set before the picker joined the page must still come back for change detection.
            ViewState.SetDirty(true);
            return base.SaveViewState();
        }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            RadButton.Attr(w, "data-ondateselected", ClientEvents.OnDateSelected);
            base.AddAttributesToRender(w);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string text = postCollection[postDataKey];
            if (text == null || text == DateInput.Text) return false;
            bool ok = DateTime.TryParseExact(text.Trim(), DateInput.DateFormat, Culture, DateTimeStyles.None, out DateTime d)
                || DateTime.TryParse(text, Culture, DateTimeStyles.None, out d);
            DateTime? old = SelectedDate;
            SelectedDate = ok ? d : (DateTime?)null;
            return SelectedDate != old;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() =>
            OnSelectedDateChanged(new SelectedDateChangedEventArgs(SelectedDate));
    }
}
