// Stand-in for Telerik UI for ASP.NET AJAX, written from this project's calls.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum BinaryImageResizeMode { None, Fit, Stretch }

    /// <summary>Shows DataValue as an img with a data: URL; bytes that are no image throw ArgumentException in OnPreRender.</summary>
    public class RadBinaryImage : WebControl
    {
        string _src;

        public RadBinaryImage() : base(HtmlTextWriterTag.Img) { }

        public byte[] DataValue { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(DataValue)))
                _src = "data:" + ImageCodecInfo.GetImageDecoders().First(c => c.FormatID == image.RawFormat.Guid).MimeType
                    + ";base64," + Convert.ToBase64String(DataValue);
        }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute("src", _src);
            w.AddAttribute("alt", "");
            base.AddAttributesToRender(w);
        }
    }
}
