using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Šablona sloupce: v řádcích tlačítko s příkazem (např. výběr řádku), v záhlaví a zápatí text.
    /// </summary>
    public class TemplateClass : ITemplate
    {
        private readonly ListItemType _type;
        private readonly string _text;
        private readonly string _commandName;

        public TemplateClass(ListItemType type, string text, string commandName)
        {
            _type = type;
            _text = text;
            // GridView v Mono rozlišuje velikost písmen, proto "SELECT" → "Select".
            _commandName = string.Equals(commandName, DataControlCommands.SelectCommandName, StringComparison.OrdinalIgnoreCase)
                ? DataControlCommands.SelectCommandName : commandName;
        }

        public void InstantiateIn(Control container)
        {
            if (_type == ListItemType.Header || _type == ListItemType.Footer)
                container.Controls.Add(new LiteralControl(_text));
            else
                container.Controls.Add(new Button { Text = _text, CommandName = _commandName });
        }
    }
}
