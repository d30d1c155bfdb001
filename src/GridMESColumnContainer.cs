/*
 * Empty control whose INamingContainer marker gives its children their own ID scope.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    public class GridMESColumnContainer : Control, INamingContainer
    {
        public GridMESColumnContainer()
            : base()
        {
        }
    }
}
