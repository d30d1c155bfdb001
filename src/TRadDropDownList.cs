using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using AlriDor.Obecne;

namespace AlriDor.WebControls
{
    /// <summary>
    /// A drop-down list that can remember the user's last choice. The value is restored on the
    /// first page load and saved whenever the selection changes.
    /// </summary>
    public class TRadDropDownList : RadDropDownList, IUserSetting
    {
        #region vlastnosti UserSetting
        /// <summary>
        /// Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.
        /// </summary>
        /// <value><c>true</c> pokud je uživatelské nastavení ukládáno, jinak <c>false</c>.</value>
        [Description("Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení."), Category("Misc"), DefaultValue(false)]
        public bool UseSaveSetting { get; set; }

        #endregion
        public TRadDropDownList() : base()
        {
            // This handler fires only when the selection changes on postback. Setting the value in
            // code is not saved unless SaveUserSetting is called.
            this.SelectedIndexChanged += SaveSettingsOnSelectedIndexChanged;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The saved value is restored only on the first load. On postbacks the user's posted
            // choice must not be overwritten.
            if (!this.Page.IsPostBack)
                LoadUserSetting();
        }
        
        /// <summary>
        /// Nacte uloženou hodnotu.
        /// </summary>
        /// <remarks>
        /// Tato metoda je volaná automaticky z OnLoad().
        /// </remarks>
        public void LoadUserSetting()
        {
            if (this.UseSaveSetting)
            {
                string usersetting_value = UserSetting.LoadUserSetting(this);
                // An empty stored value means nothing was saved, so the current selection stays as
                // it is.
                if (!string.IsNullOrEmpty(usersetting_value))
                {
                    this.SelectedValue = usersetting_value;
                }
            }

        }

        /// <summary>
        /// Uloží aktuální hodnotu
        /// </summary>
        /// <remarks>
        /// Ukládá aktuální hodnotu <see cref="TRadDropDownList.SelectedValue"/>.
        /// </remarks>
        public void SaveUserSetting()
        {
            SaveSettings(this.SelectedValue);
        }

        private void SaveSettingsOnSelectedIndexChanged(object sender, DropDownListEventArgs e)
        {
                SaveSettings(e.Value);
        }

        private void SaveSettings(string value)
        {
            if (this.UseSaveSetting)
            {
                // A null value is stored as an empty string. On load, an empty string then means
                // "no saved choice".
                var valueToSave = value ?? string.Empty;
                Obecne.UserSetting.SaveUserSetting(this, valueToSave);
            }
        }
    }
}
