using System.Collections.Generic;

namespace AlriDor.Obecne
{
    /// <summary>
    /// Seznam textů.
    /// </summary>
    public class StringList : List<string>
    {
    }
}
