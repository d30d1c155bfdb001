/*
 * A RadComboBox that restores its selected value from a per-user setting on the first request and
 * saves it after each selection change, when UseSaveSetting is on. It also catches an
 * ArgumentOutOfRangeException during data binding and inserts a placeholder item instead of
 * failing.
 */
using Telerik.Web.UI;
using System;
using System.ComponentModel;

namespace AlriDor.WebControls
{
    public class TRadComboBox : RadComboBox, IUserSetting
    {
        private bool _useSaveSetting;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.Page.IsPostBack)
            {
                LoadUserSetting();
            }
        }

        /// <summary>
        /// Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.
        /// </summary>
        [Description("Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení.")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool UseSaveSetting
        {
            get { return _useSaveSetting; }
            set { _useSaveSetting = value; }
        }

        public void LoadUserSetting()
        {
            if (this.UseSaveSetting)
            {
                string val = AlriDor.Obecne.UserSetting.LoadUserSetting(this);
                if (!string.IsNullOrEmpty(val))
                {
                    // The stored text is assigned as the value, not as an index or display text.
                    SelectedValue = val;
                }
            }
        }

        public void SaveUserSetting()
        {
            if (this.UseSaveSetting)
            {
                // A null selection is saved as an empty string, which LoadUserSetting then skips,
                // so the combo keeps its default selection.
                string value = string.Empty;
                if (this.SelectedValue != null)
                {
                    value = this.SelectedValue;
                }
                AlriDor.Obecne.UserSetting.SaveUserSetting(this, value);
            }
        }

        protected override void OnSelectedIndexChanged()
        {
            base.OnSelectedIndexChanged();

            if (this.UseSaveSetting)
            {
                SaveUserSetting();
            }
        }

        protected override void PerformDataBinding(System.Collections.IEnumerable dataSource)
        {
            try
            {
                base.PerformDataBinding(dataSource);
            }
            catch (Exception ex)
            {
                // Only ArgumentOutOfRangeException is handled; any other exception is thrown
                // again.
                if (ex is ArgumentOutOfRangeException)
                {
                    // With custom text allowed, the current SelectedValue becomes a new first item
                    // and is selected, so the value is kept.
                    if (AllowCustomText)
                    {
                        Items.Insert(0, new RadComboBoxItem(this.SelectedValue));
                        SelectedIndex = 0;
                    }
                    else
                    {
                        // Without custom text, an item with null text is inserted at index 0 and
                        // the selection is cleared.
                        string text = null;
                        Items.Insert(0, new RadComboBoxItem(text));
                        SelectedValue = null;
                        SelectedIndex = -1;
                    }
                }
                else
                {
                    throw ex;
                }
            }
        }
    }
}
