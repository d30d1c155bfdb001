namespace AlriDor.WebControls
{

    /// <summary>
    /// Kontejner nevyžadující unikátnost.
    /// </summary>
    public class NamingTableCell : System.Web.UI.WebControls.TableCell, System.Web.UI.INamingContainer
    {
    }
}
