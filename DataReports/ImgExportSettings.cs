/*
 * Holds the chosen output image type for image export, with Png as the default, and maps that
 * choice onto a System.Drawing ImageFormat through GetImageFormat. The constructor calls Reset to
 * set the default, and ShouldSerializeFormat lets designer serialization skip the value while it
 * still equals Png.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace DataReports
{
	public class ImgExportSettings
	{
		// Fields
        private ImageType _format_pm;

        public ImgExportSettings()
		{
            Reset();
		}

        // Methods
        public void Reset()
        {
            _format_pm = ImageType.Png;
        }

        // Properties
        [Category("General Settings"), LocalizedDescription("h1", "Determines Image Type for output.")]
        public ImageType Format
        {
            get { return _format_pm; }
            set { _format_pm = value; }
        }
        
        // Methods
        public bool ShouldSerializeFormat()
        {
            return (_format_pm != ImageType.Png);
        }

        // Methods
        public static ImageFormat GetImageFormat(ImageType format)
        {
            // Each type is tested in turn. Any value that matches no test, including an
            // out-of-range enum value, falls through to Png instead of throwing.
            if (format == ImageType.Bmp)
            {
                return ImageFormat.Bmp;
            }
            if (format == ImageType.Gif)
            {
                return ImageFormat.Gif;
            }
            if (format == ImageType.Jpeg)
            {
                return ImageFormat.Jpeg;
            }
            if (format == ImageType.Emf)
            {
                return ImageFormat.Emf;
            }
            if (format == ImageType.Wmf)
            {
                return ImageFormat.Png;
            }
            if (format == ImageType.Tiff)
            {
                return ImageFormat.Tiff;
            }
            return ImageFormat.Png;
        }
	}
}
