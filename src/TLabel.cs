using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Popisek.
    /// </summary>
    public class TLabel : Label
    {
    }
}
