/*
 * Extends a checkbox list so that each item's checked state can be saved to and restored from user
 * settings, and its selection can be read or set as one comma-separated string. Saved states are
 * read once, on the first request, in OnLoad and written on every selection change. Each item is
 * stored under the text of Page.ToString() and the key ID_value. SelectedValues keeps the last
 * assigned string so that items bound later can still be checked from it in PerformDataBinding.
 */
using AlriDor.Obecne;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Přetížení CheckBoxList kvůli výchozímu ukládání jednotlivých checkboxů (na view_id).
    /// </summary>
    public class TCheckBoxList : CheckBoxList, IUserSetting
    {
        private bool _useSaveSetting = false;

        [Description("Umožňuje zapnout nebo vypnout ukládání uživatelského nastavení."), Category("Misc"), DefaultValue(false)]
        public bool UseSaveSetting
        {
            get
            {
                return _useSaveSetting;
            }
            set
            {
                _useSaveSetting = value;
            }
        }

        /// <summary>
        /// Načtení nastavení, které bylo uloženo.
        /// </summary>
        public void LoadUserSetting()
        {
            if (UseSaveSetting)
            {
                foreach (ListItem item in Items)
                {
                    // Example: a list with ID cbl and an item of value 3 uses the key cbl_3.
                    string loadData = UserSetting.LoadUserSetting(this.Page.ToString(), this.ID + "_" + item.Value);
                    if (!String.IsNullOrEmpty(loadData))
                    {
                        // The stored text is what bool.ToString() wrote in SaveUserSetting, such
                        // as True or False.
                        item.Selected = Convert.ToBoolean(loadData);
                    }
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Every change writes the state of all items, not only the one that changed.
            SaveUserSetting();
        }
        /// <summary>
        /// Uloží vše, vše, co je potřeba do profilu.
        /// </summary>
        public void SaveUserSetting()
        {
            if (UseSaveSetting)
            {
                foreach (ListItem item in Items)
                {
                    UserSetting.SaveUserSetting(this.Page.ToString(), this.ID + "_" + item.Value, item.Selected.ToString());
                }
            }
        }

        string _selectedValues = "";
        [Bindable(true, BindingDirection.TwoWay)]
        public string SelectedValues
        {
            get
            {
                // Before items exist, the getter returns the last assigned string instead of an
                // empty result.
                if (Items.Count == 0)
                {
                    return _selectedValues;
                }
                string valueString = "";
                // Iterate through the Items collection and
                // populate a string with the contents of the selected
                // items.
                foreach (ListItem li in Items)
                {
                    // Store value
                    if (li.Selected)
                    {
                        if (valueString.Length > 0)
                            valueString += ",";
                        valueString += li.Value;
                    }
                }

                return valueString;
            }

            set
            {
                _selectedValues = value;
                foreach (ListItem li in Items)
                {
                    // Wrapping both sides in commas matches whole values only. Example: for "1,12"
                    // the item 12 matches ",12," but item 2 does not, since ",2," is not in
                    // ",1,12,".
                    li.Selected = ("," + value + ",").Contains("," + li.Value + ",");
                }
            }
        }

        protected override void PerformDataBinding(System.Collections.IEnumerable dataSource)
        {
            base.PerformDataBinding(dataSource);
            foreach (ListItem li in Items)
            {
                li.Selected = ("," + _selectedValues + ",").Contains("," + li.Value + ",");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only on the first request, so checkbox states posted back by the user are not
            // overwritten by stored ones.
            if (!Page.IsPostBack)
            {
                LoadUserSetting();
            }
        }
    }
}
