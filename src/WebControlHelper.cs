using System;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using AlriDor.Obecne;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Pomocné metody pro kontrolky: hledání ve stromu a překlad textů.
    /// </summary>
    public static class WebControlHelper
    {
        /// <summary>První kontrolka (včetně root) s daným ID a typem, jinak null.</summary>
        public static Control FindControlRecursive(Control root, string id, Type type)
        {
            if (root.ID == id && type.IsInstanceOfType(root))
                return root;
            foreach (Control c in root.Controls)
            {
                Control nalezena = FindControlRecursive(c, id, type);
                if (nalezena != null)
                    return nalezena;
            }
            return null;
        }

        /// <summary>Přeloží značky "[%klíč%]" v textu (viz ReadGlobalResource).</summary>
        public static string ZmenaTextu(string text)
        {
            return ReadGlobalResource.ZmenaTextu(text);
        }

        /// <summary>Použije funkci na Text a ToolTip kontrolky a všech jejích potomků; o se jen předává dál.</summary>
        public static void ProjdiControls(Control control, object o, Func<string, string> zmena)
        {
            PropertyInfo text = control.GetType().GetProperty("Text", typeof(string));
            if (text != null && text.CanRead && text.CanWrite)
            {
                string puvodni = (string)text.GetValue(control, null);
                string novy = zmena(puvodni);
                if (novy != puvodni)
                    text.SetValue(control, novy, null);
            }
            WebControl web = control as WebControl;
            if (web != null && zmena(web.ToolTip) != web.ToolTip)
                web.ToolTip = zmena(web.ToolTip);
            foreach (Control c in control.Controls)
                ProjdiControls(c, o, zmena);
        }
    }
}
