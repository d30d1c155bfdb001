// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class DropDownListEventArgs : EventArgs
    {
        public DropDownListEventArgs(string value) { Value = value; }
        public string Value { get; }
    }

    /// <summary>A drop-down list; a posted change raises SelectedIndexChanged with the new value.</summary>
    public class RadDropDownList : DropDownList
    {
        public new event EventHandler<DropDownListEventArgs> SelectedIndexChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedIndexChanged?.Invoke(this, new DropDownListEventArgs(SelectedValue));
        }
    }
}
