/*
 * Extends the Telerik RadButton in four ways. For CheckBox and Radio toggle types it keeps the
 * checked state as a per-user setting: the setting is loaded on the first request and saved on
 * each change. It adds a CSS background-size when the button image is larger than a fixed pixel
 * size. It fills the confirm dialog from ConfirmText and ConfirmTitle. It shows NotifikaceText
 * after a click, either through a client function registered in OnPreRender and attached in
 * OnLoad, or on the server in OnClick when AutoPostBack is set.
 */
using Telerik.Web.UI;
using System;
using System.Web.UI;
using System.Drawing;
using AlriDor.Extensions;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace AlriDor.WebControls
{
    public class TRadButton : Telerik.Web.UI.RadButton, IUserSetting
    {
        private int _idPrava;
        private string _confirmText;
        private string _confirmTitle;
        private string _notifikaceText;
        private BinaryImageResizeMode _resizeMode;
        private bool _useSaveSetting;

        /// <summary>
        /// Funkční pouze pro ToggleType="CheckBox". Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.
        /// </summary>
        [Description("Funkční pouze pro ToggleType=\"CheckBox\". Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool UseSaveSetting
        {
            get { return _useSaveSetting; }
            set { _useSaveSetting = value; }
        }

        /// <summary>
        /// An empty stored value leaves Checked as it is. Convert.ToBoolean accepts "True" or
        /// "False" in any letter case and throws FormatException on other text.
        /// </summary>
        public void LoadUserSetting()
        {
            if (this.ToggleType == ButtonToggleType.CheckBox || this.ToggleType == ButtonToggleType.Radio)
            {
                if (this.UseSaveSetting)
                {
                    string val = AlriDor.Obecne.UserSetting.LoadUserSetting(this);
                    if (!string.IsNullOrEmpty(val))
                    {
                        this.Checked = Convert.ToBoolean(val);
                    }
                }
            }
        }

        /// <summary>
        /// Only UseSaveSetting is checked here; OnCheckedChanged checks the toggle type. The value
        /// is saved as "True" or "False", which LoadUserSetting can parse back.
        /// </summary>
        public void SaveUserSetting()
        {
            if (this.UseSaveSetting)
            {
                AlriDor.Obecne.UserSetting.SaveUserSetting(this, this.Checked.ToString());
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);

            if (this.ToggleType == ButtonToggleType.CheckBox || this.ToggleType == ButtonToggleType.Radio)
            {
                SaveUserSetting();
            }
        }

        /// <summary>
        /// Specifies the resize mode that Image will use to resize the image. Default value is None, indicating no resizing will be performed.
        /// </summary>
        [DefaultValue(typeof(BinaryImageResizeMode), "None")]
        [Category("Behavior")]
        [Description("Specifies the resize mode that Image will use to resize the image. Default value is None, indicating no resizing will be performed.")]
        [NotifyParentProperty(true)]
        public BinaryImageResizeMode ResizeMode
        {
            get { return _resizeMode; }
            set { _resizeMode = value; }
        }

        /// <summary>
        /// The measured image size is kept in ViewState under the ID plus "_backGroundSize", so the
        /// file is read from disk only when that entry is missing. Without an image URL the result
        /// is null. Image.FromFile throws if the mapped file does not exist.
        /// </summary>
        private Size? BackgroundSize
        {
            get
            {
                object size = ViewState[this.ID + "_backGroundSize"];
                if (size == null && Image != null && !string.IsNullOrEmpty(Image.ImageUrl))
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(System.Web.HttpContext.Current.Server.MapPath(Image.ImageUrl.CutFromRight("?"))))
                        size = image.Size;
                    ViewState[this.ID + "_backGroundSize"] = size;
                }

                if (size != null)
                {
                    return (Size?)size;
                }
                return null;
            }
        }

        /// <summary>
        /// Umožňuje zadání vlastnosti podle které se aplikují práva.
        /// </summary>
        [Description("Umožňuje zadání vlastnosti podle které se aplikují práva.")]
        [Category("Misc")]
        [DefaultValue(0)]
        public int IdPrava
        {
            get { return _idPrava; }
            set { _idPrava = value; }
        }

        /// <summary>
        /// Umožňuje zadání textu, který se zobrazí při potvrzení stisknutí.
        /// </summary>
        [Description("Umožňuje zadání textu, který se zobrazí při potvrzení stisknutí.")]
        [Category("Misc")]
        [DefaultValue("")]
        public string ConfirmText
        {
            get { return _confirmText; }
            // The stored text is whatever WebControlHelper.ZmenaTextu returns, not the raw value;
            // ConfirmTitle and NotifikaceText are stored the same way.
            set { _confirmText = WebControlHelper.ZmenaTextu(value); }
        }

        /// <summary>
        /// Umožňuje zadání textu, který se zobrazí při potvrzení stisknutí.
        /// </summary>
        [Description("Umožňuje zadání textu, který se zobrazí při potvrzení stisknutí.")]
        [Category("Misc")]
        [DefaultValue("")]
        public string ConfirmTitle
        {
            get { return _confirmTitle; }
            set { _confirmTitle = WebControlHelper.ZmenaTextu(value); }
        }

        /// <summary>
        /// Umožňuje zadání textu, který se zobrazí po stisknutí jako notifikace o provedené akci.
        /// </summary>
        [Description("Umožňuje zadání textu, který se zobrazí po stisknutí jako notifikace o provedené akci.")]
        [Category("Misc")]
        [DefaultValue("")]
        public string NotifikaceText
        {
            get { return _notifikaceText; }
            set { _notifikaceText = WebControlHelper.ZmenaTextu(value); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The setting is loaded only on the first request, so on postbacks the saved value
            // does not replace the state the user changed.
            if (!Page.IsPostBack)
            {
                if (this.ToggleType == ButtonToggleType.CheckBox || this.ToggleType == ButtonToggleType.Radio)
                {
                    LoadUserSetting();
                }
            }


            // The style is added only when both Width and Height are in pixels and the image is
            // wider or taller than the button. For example, a 200×100 image on an 80×40 button
            // gets the style, but a 50×30 image does not.
            if (_resizeMode == BinaryImageResizeMode.Fit || _resizeMode == BinaryImageResizeMode.Stretch)
            {
                if (BackgroundSize != null)
                {
                    if (this.Width.Type == UnitType.Pixel)
                    {
                        if (this.Height.Type == UnitType.Pixel)
                        {
                            if (this.Width.Value < BackgroundSize.Value.Width || this.Height.Value < BackgroundSize.Value.Height)
                            {
                                switch (_resizeMode)
                                {
                                    case BinaryImageResizeMode.Fit:
                                        // "contain" fits the whole image inside the button;
                                        // "100% 100%" stretches it to fill the button.
                                        this.Style.Add("background-size", "contain");
                                        break;
                                    case BinaryImageResizeMode.Stretch:
                                        this.Style.Add("background-size", "100% 100%");
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // ConfirmTitle is copied only together with a non-empty ConfirmText, so a title alone
            // has no effect.
            if (!string.IsNullOrEmpty(this.ConfirmText))
            {
                this.ConfirmSettings.ConfirmText = this.ConfirmText;
                this.ConfirmSettings.Title = this.ConfirmTitle;
            }

            // Without AutoPostBack, the notification is shown on the client by this button's
            // _notifikace function registered in OnPreRender. With AutoPostBack it is shown from OnClick.
            if (!this.AutoPostBack && !string.IsNullOrEmpty(NotifikaceText))
            {
                // The handler name, _notifikace plus ID, must match the function that OnPreRender
                // registers.
                this.OnClientLoad = "function(button, args){button.add_clicked(_notifikace" + this.ID + ")}";
            }
        }

        protected override void OnClick(ButtonClickEventArgs e)
        {
            base.OnClick(e);

            if (AutoPostBack && !string.IsNullOrEmpty(NotifikaceText))
            {
                // The notification appears only when page validation passed, or did not run.
                if (AutoPostBack && (!CausesValidation || Page.IsValid))
                {
                    MessageBox.Notifikace(NotifikaceText, false);
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // With AutoPostBack, nothing is registered here, because OnClick shows the
            // notification.
            if (!string.IsNullOrEmpty(NotifikaceText))
            {
                // The script key and the client function name are both per button ID.
                string notifiName = "RNotif" + this.ID;
                string message = string.Empty;
                if (!AutoPostBack)
                {
                    if (!Page.ClientScript.IsClientScriptBlockRegistered(notifiName))
                    {
                        message = "function _notifikace" + this.ID + "(sender, args)";
                        // JavaScriptStringEncode escapes quotes and control characters, so the
                        // text can sit safely inside the single-quoted script literal.
                        message += "{KSMaster.NotifikaceInfo('" + System.Web.HttpUtility.JavaScriptStringEncode(NotifikaceText) + "');}";

                        // The IsClientScriptBlockRegistered check keeps each button's block from
                        // being added twice to the page.
                        ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), notifiName, message, true);
                    }
                }
            }
        }
    }
}
