using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Tlačítka do CommandItemTemplate gridu: přidání záznamu a uložení dávkových změn.
    /// </summary>
    public class GridCommandItemControl : CompositeControl
    {
        /// <summary>Přidá záznam (příkaz gridu InitInsert).</summary>
        public RadButton AddNewItemButton { get; } = new RadButton { ID = "AddNewItemButton", Text = "Přidat", CommandName = RadGrid.InitInsertCommandName };

        /// <summary>Uloží dávkové změny (příkaz gridu BatchEdit).</summary>
        public RadButton SaveButton { get; } = new RadButton { ID = "SaveButton", Text = "Uložit", CommandName = "BatchEdit" };

        protected override void CreateChildControls()
        {
            Controls.Add(AddNewItemButton);
            Controls.Add(SaveButton);
        }
    }
}
