// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class ToggleStateIcon { public string CssClass { get; set; } }

    public class ButtonToggleState
    {
        public string Value { get; set; }
        public ToggleStateIcon Icon { get; } = new ToggleStateIcon();
    }

    /// <summary>A button cycling through ToggleStates; rendered as a select whose posted value picks the state.</summary>
    public class RadToggleButton : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// This stub renders the toggle button as a select, whereas Telerik's RadToggleButton
        /// renders a button that moves to the next state on click.
        /// </summary>
        public RadToggleButton() : base(HtmlTextWriterTag.Select) { }

        public List<ButtonToggleState> ToggleStates { get; } = new List<ButtonToggleState>();
        public string OnClientToggleStateChanged { get; set; }
        public bool AutoPostBack { get; set; }

        int Index { get => (int?)ViewState["i"] ?? 0; set => ViewState["i"] = value; }

        public ButtonToggleState SelectedToggleState => Index < ToggleStates.Count ? ToggleStates[Index] : null;

        public void SetSelectedToggleStateByValue(string value)
        {
            int i = ToggleStates.FindIndex(s => s.Value == value);
            if (i >= 0) Index = i;
        }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute("name", UniqueID);
            RadButton.Attr(w, "data-onclienttogglestatechanged", OnClientToggleStateChanged);
            base.AddAttributesToRender(w);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            for (int i = 0; i < ToggleStates.Count; i++)
            {
                w.AddAttribute("value", ToggleStates[i].Value);
                RadButton.Attr(w, "class", ToggleStates[i].Icon.CssClass);
                if (i == Index) w.AddAttribute("selected", "selected");
                w.RenderBeginTag(HtmlTextWriterTag.Option);
                w.WriteEncodedText(ToggleStates[i].Value);
                w.RenderEndTag();
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            SetSelectedToggleStateByValue(postCollection[postDataKey]);
            // A posted state never counts as a change here, so no server event follows, whereas
            // Telerik raises ToggleStateChanged.
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }
    }

    /// <summary>A Button carrying an icon CSS class.</summary>
    public class ElasticButton : Button
    {
        public ElasticButton(string iconCssClass) => Attributes["data-icon"] = iconCssClass;
    }
}
