// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class DropDownListEventArgs : EventArgs
    {
        public DropDownListEventArgs(int index, string text, string value) { Index = index; Text = text; Value = value; }
        public int Index { get; }
        public string Text { get; }
        public string Value { get; }
    }

    public delegate void DropDownListEventHandler(object sender, DropDownListEventArgs e);

    /// <summary>A drop-down list; a posted change raises SelectedIndexChanged with the new item.</summary>
    public class RadDropDownList : DropDownList
    {
        public new event DropDownListEventHandler SelectedIndexChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedIndexChanged?.Invoke(this, new DropDownListEventArgs(SelectedIndex, SelectedItem?.Text, SelectedValue));
        }
    }
}
