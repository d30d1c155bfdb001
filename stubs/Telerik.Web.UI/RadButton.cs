// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum ButtonToggleType { None, CheckBox, Radio }

    public class ButtonClickEventArgs : EventArgs { }

    public class ButtonIcon { public string PrimaryIconCssClass { get; set; } }

    public class ButtonImage { public string ImageUrl { get; set; } }

    public class ButtonConfirmSettings { public string ConfirmText { get; set; } public string Title { get; set; } }

    /// <summary>A push button (posts back on click) or, with ToggleType CheckBox/Radio, a check button.</summary>
    public class RadButton : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        public string Text { get => (string)ViewState["Text"] ?? ""; set => ViewState["Text"] = value; }
        public bool Checked { get => (bool?)ViewState["Checked"] ?? false; set => ViewState["Checked"] = value; }
        public ButtonToggleType ToggleType { get; set; }
        public bool AutoPostBack { get; set; } = true;
        public bool CausesValidation { get; set; } = true;
        public string CommandName { get; set; } = "";
        public string OnClientLoad { get; set; }
        public string OnClientClicking { get; set; } = "";
        public ButtonIcon Icon { get; } = new ButtonIcon();
        public ButtonImage Image { get; } = new ButtonImage();
        public ButtonConfirmSettings ConfirmSettings { get; } = new ButtonConfirmSettings();

        bool IsToggle => ToggleType != ButtonToggleType.None;

        protected override HtmlTextWriterTag TagKey => IsToggle ? HtmlTextWriterTag.Label : HtmlTextWriterTag.Span;

        /// <summary>
        /// This stub raises nothing here and has no Click or CheckedChanged events, unlike
        /// Telerik's RadButton, whose handlers run on these calls.
        /// </summary>
        protected virtual void OnClick(ButtonClickEventArgs e) { }

        protected virtual void OnCheckedChanged(EventArgs e) { }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // An unchecked box posts nothing, so ask for LoadPostData on the next postback anyway.
            if (IsToggle && IsEnabled) Page.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(Image.ImageUrl)) Style["background-image"] = "url(" + ResolveClientUrl(Image.ImageUrl) + ")";
            base.AddAttributesToRender(w);
            Attr(w, "data-confirmtext", ConfirmSettings.ConfirmText);
            Attr(w, "data-confirmtitle", ConfirmSettings.Title);
            Attr(w, "data-onclientload", OnClientLoad);
            Attr(w, "data-onclientclicking", OnClientClicking);
        }

        internal static void Attr(HtmlTextWriter w, string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) w.AddAttribute(name, value);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            string click = AutoPostBack && IsEnabled ? Page.ClientScript.GetPostBackEventReference(this, "") : null;
            if (IsToggle)
            {
                w.AddAttribute("type", "checkbox");
                w.AddAttribute("name", UniqueID);
                if (Checked) w.AddAttribute("checked", "checked");
            }
            else
                w.AddAttribute("type", "button");
            if (!IsEnabled) w.AddAttribute("disabled", "disabled");
            Attr(w, "onclick", click);
            w.RenderBeginTag(IsToggle ? HtmlTextWriterTag.Input : HtmlTextWriterTag.Button);
            if (IsToggle) w.RenderEndTag();
            if (!string.IsNullOrEmpty(Icon.PrimaryIconCssClass))
            {
                w.AddAttribute("class", Icon.PrimaryIconCssClass);
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.RenderEndTag();
            }
            w.WriteEncodedText(Text);
            if (!IsToggle) w.RenderEndTag();
            base.RenderContents(w);
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (CausesValidation) Page.Validate();
            OnClick(new ButtonClickEventArgs());
            // Telerik's RadButton also has a CommandArgument that it passes here, while this stub
            // always bubbles an empty one.
            RaiseBubbleEvent(this, new CommandEventArgs(CommandName, ""));
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool posted = postCollection[postDataKey] != null;
            if (!IsToggle || !IsEnabled || posted == Checked) return false;
            Checked = posted;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() => OnCheckedChanged(EventArgs.Empty);
    }
}
