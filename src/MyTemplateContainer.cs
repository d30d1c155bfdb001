/*
 * Empty naming container, hidden from the designer toolbox, that gives its children their own ID
 * scope.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    [ToolboxItem(false)]
    public class MyTemplateContainer : Control, INamingContainer
    {
        public MyTemplateContainer()
        {
        }
    }
}
