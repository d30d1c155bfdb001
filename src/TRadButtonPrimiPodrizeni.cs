/*
 * A checkbox toggle button whose checked state mirrors Globals.JenPrimiPodrizeni. OnInit fixes its
 * text, tooltip, icon and CSS class. The first load and CreateChildControls copy the global value
 * into Checked, and each change writes Checked back to the global.
 */
using System;

namespace AlriDor.WebControls
{
    public class TRadButtonPrimiPodrizeni : TRadButton
    {
        public TRadButtonPrimiPodrizeni()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.Text = "[%Přímí podřízení%]";
            this.ToolTip = "[%jen přímí podřízení%]";
            ToggleType = Telerik.Web.UI.ButtonToggleType.CheckBox;
            this.Icon.PrimaryIconCssClass = "fi fi-chart-tree";
            this.CssClass = "kstlacitko";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                this.Checked = Globals.JenPrimiPodrizeni;
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            // The global is updated before the base method runs, so the base's user-setting save
            // and anything it raises already see the new value.
            Globals.JenPrimiPodrizeni = this.Checked;
            base.OnCheckedChanged(e);
        }

        protected override void CreateChildControls()
        {
            // Checked is copied from the global again whenever child controls are built.
            this.Checked = Globals.JenPrimiPodrizeni;
            base.CreateChildControls();
        }
    }
}
