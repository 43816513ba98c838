using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DataReports.HTMLExport
{
    /// <summary>
    /// Writes images for the exporters.
    /// </summary>
    internal static class ImageSource
    {
        /// <summary>
        /// Writes img to s in the given format; JPEG at quality 90.
        /// </summary>
        internal static void SaveImage(Stream s, Image img, ImageFormat fmt)
        {
            if (fmt.Guid == ImageFormat.Jpeg.Guid)
            {
                foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                {
                    if (codec.FormatID == fmt.Guid)
                    {
                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(Encoder.Quality, 90L);
                        img.Save(s, codec, ep);
                        return;
                    }
                }
            }
            img.Save(s, fmt);
        }
    }
}
