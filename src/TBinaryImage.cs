using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Přetížení třídy kvůli sjednocení vzhledu.
    /// </summary>
    public class TBinaryImage : RadBinaryImage
    {
        /// <summary>
        /// Raises the <see cref="E:PreRender" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // The base renderer throws ArgumentException for data it cannot show as an image; such
            // images fall back to a placeholder file.
            try
            {
                base.OnPreRender(e);
            }
            catch (ArgumentException)
            {
                this.DataValue = File.ReadAllBytes(HttpRuntime.AppDomainAppPath + "ImagesN\\noImage.png");
                // If the placeholder file is missing, ReadAllBytes throws and that exception is
                // not caught here.
                base.OnPreRender(e);
            }
        }
    }
}
