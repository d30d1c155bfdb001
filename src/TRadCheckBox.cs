/*
 * A RadCheckBox that keeps its checked state as a per-user setting when UseSaveSetting is on. The
 * constructor attaches Load and CheckedChanged handlers. The load handler restores the setting
 * only on the first request, and the change handler saves on every change.
 */
using Telerik.Web.UI;
using System;
using System.ComponentModel;
namespace AlriDor.WebControls
{
    public class TRadCheckBox : RadCheckBox, IUserSetting
    {
        private int _idPrava;
        public TRadCheckBox()
        {
            this.Load += new EventHandler(TRadCheckBox_LoadUserSettingOnLoad);
            this.CheckedChanged += new EventHandler(TRadCheckBox_SaveUserSettingOnCheckedChanged);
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
        /// Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.
        /// </summary>
        [Description("Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool UseSaveSetting
        {
            get;
            set;
        }

        public void LoadUserSetting()
        {
            if (this.UseSaveSetting)
            {
                string val = AlriDor.Obecne.UserSetting.LoadUserSetting(this);
                if (!string.IsNullOrEmpty(val))
                {
                    // Convert.ToBoolean throws FormatException if the stored text is not "true" or
                    // "false" in some letter case.
                    this.Checked = Convert.ToBoolean(val);
                }
            }
        }

        public void SaveUserSetting()
        {
            if (this.UseSaveSetting)
            {
                // bool.ToString() writes "True" or "False", which LoadUserSetting can parse back.
                AlriDor.Obecne.UserSetting.SaveUserSetting(this, this.Checked.ToString());
            }
        }

        private void TRadCheckBox_LoadUserSettingOnLoad(object sender, EventArgs e)
        {
            // Postbacks skip the load, so the checkbox keeps what the user posted rather than the
            // stored value.
            if (!this.Page.IsPostBack)
            {
                LoadUserSetting();
            }
        }

        private void TRadCheckBox_SaveUserSettingOnCheckedChanged(object sender, EventArgs e)
        {
            SaveUserSetting();
        }
    }
}
