using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Validátor povinné položky.
    /// </summary>
    public class TRequiredValidator : RequiredFieldValidator
    {
    }
}
