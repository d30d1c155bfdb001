// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadComboBoxItem
    {
        public RadComboBoxItem(string text) : this(text, text) { }
        public RadComboBoxItem(string text, string value) { Text = text; Value = value; }
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A bindable list rendered as a select; the posted value selects an item.</summary>
    public class RadComboBox : DataBoundControl, IPostBackDataHandler
    {
        string _pending; // SelectedValue set while no item matches it; applied after binding

        public List<RadComboBoxItem> Items { get; } = new List<RadComboBoxItem>();
        /// <summary>
        /// AllowCustomText is stored but never read in this stub, so only listed values can be
        /// posted; in Telerik it lets the user type text that matches no item.
        /// </summary>
        public bool AllowCustomText { get; set; }

        public int SelectedIndex
        {
            get => (int?)ViewState["i"] ?? -1;
            set { ViewState["i"] = value; _pending = null; }
        }

        public string SelectedValue
        {
            get => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex].Value : _pending;
            set
            {
                int i = Items.FindIndex(x => x.Value == value);
                if (i >= 0 || value == null) SelectedIndex = i;
                else _pending = value;
            }
        }

        /// <summary>
        /// This stub renders the combo box as a plain select element, whereas Telerik's RadComboBox
        /// renders a div that holds a text input and a drop-down list.
        /// </summary>
        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Select;

        /// <summary>
        /// This stub has no SelectedIndexChanged event, so a posted change only calls this empty
        /// virtual method, whereas Telerik's RadComboBox raises SelectedIndexChanged to attached
        /// handlers.
        /// </summary>
        protected virtual void OnSelectedIndexChanged() { }

        protected override void PerformDataBinding(IEnumerable data)
        {
            Items.Clear();
            ViewState["i"] = -1;
            if (data != null)
                foreach (object o in data)
                    Items.Add(new RadComboBoxItem(Convert.ToString(o)));
            if (_pending != null)
            {
                int i = Items.FindIndex(x => x.Value == _pending);
                if (i < 0) throw new ArgumentOutOfRangeException("SelectedValue", _pending, "The value is not among the items.");
                SelectedIndex = i;
            }
        }

        protected override void LoadViewState(object state)
        {
            var p = (Pair)state;
            base.LoadViewState(p.First);
            var a = (string[])p.Second;
            Items.Clear();
            for (int i = 0; i < a.Length; i += 2) Items.Add(new RadComboBoxItem(a[i], a[i + 1]));
        }

        protected override object SaveViewState() =>
            new Pair(base.SaveViewState(), Items.SelectMany(x => new[] { x.Text ?? "", x.Value ?? "" }).ToArray());

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute("name", UniqueID);
            base.AddAttributesToRender(w);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            if (SelectedIndex < 0)
            {
                // With nothing selected a selected empty option is posted back, which changes nothing.
                w.AddAttribute("value", "");
                w.AddAttribute("selected", "selected");
                w.RenderBeginTag(HtmlTextWriterTag.Option);
                w.RenderEndTag();
            }
            for (int i = 0; i < Items.Count; i++)
            {
                w.AddAttribute("value", Items[i].Value ?? "");
                if (i == SelectedIndex) w.AddAttribute("selected", "selected");
                w.RenderBeginTag(HtmlTextWriterTag.Option);
                w.WriteEncodedText(Items[i].Text ?? "");
                w.RenderEndTag();
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int i = Items.FindIndex(x => (x.Value ?? "") == postCollection[postDataKey]);
            if (i == SelectedIndex) return false;
            SelectedIndex = i;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() => OnSelectedIndexChanged();
    }
}
