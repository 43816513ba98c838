/*
 * Renders an image or barcode control into a PDF content stream. Draw converts the control's box
 * to page units and registers the bitmap or file with the page info so it has a name to reference.
 * It then saves the graphics state, clips to the box, writes a placement matrix and a Do operator,
 * and restores the state before drawing the border. ClipImage_pm and ZoomImage only compute the
 * placement rectangle; Draw picks one by size mode, unless the barcode shrink path has already
 * drawn.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DataReports;
using DataReports.PDFExport;
using DataReports.Barcodes;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
    class ImageBox
    {
        internal ImageBox()
        {
        }

        internal static void Draw(
            float left_pm,
            float top_pm,
            ControlContext context_pm,
            ref PageInfo_gm info_pm,
            ref ContentStream_gm cs_pm)
        {
            // Control geometry is multiplied by 72 and shifted by the offsets; for example X 1.5
            // with left_pm 36 gives 144.
            float x = context_pm.X * 72f + left_pm;
            float y = context_pm.Y * 72f + top_pm;
            float width = context_pm.Width * 72f;
            float height = context_pm.Height * 72f;
            SizeMode sizeMode_pm = context_pm.SizeMode;

            // With neither an image object nor a non-empty file path, nothing is drawn, border
            // included.
            if (context_pm.Image != null ||
                !Helper.IsNullString(context_pm.ImageFilePath))
            {
                #region Make Image

                PDFImage image = null;

                if (context_pm.Image != null)
                {
                    // An in-memory image is keyed by its hash code and a file by its path; the
                    // remaining arguments match in both calls.
                    image = info_pm.AddPDFImage_gm(
                            context_pm.Image,
                            context_pm.Image.GetHashCode(),
                            ColorSpace.RGB,
                            false,
                            null,
                            -1);
                }
                else
                {
                    image = info_pm.AddPDFImage_gm(
                            null,
                            context_pm.ImageFilePath,
                            null,
                            ColorSpace.RGB,
                            false,
                            null,
                            -1);
                }


                // Returning here happens before any state is saved, so the stream gets no
                // unmatched save, and no border is drawn.
                if (image == null)
                {
                    return;
                }
                #endregion

                float srcX;
                float srcY;
                float srcWidth = width;
                float srcHeight = height;

                // A zero or negative width or height is replaced by the page info's value for the
                // clip and placement rectangle, while the border below still gets the original
                // values.
                if (width <= 0)
                {
                    srcWidth = info_pm.Width_gm;
                }

                if (height <= 0)
                {
                    srcHeight = info_pm.Height_gm;
                }

                // r.Y is the inverted top edge, so each placement below subtracts a height from it
                // to reach the image's lower-left corner, which the cm translation expects.
                RectangleF r = new RectangleF(
                    x,
                    info_pm.InvertY_gm(y),
                    srcWidth,
                    srcHeight);

                // The clip and the cm matrix both live inside this saved state; RestoreState_gm
                // undoes them so the border is drawn unclipped and at normal scale.
                GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);
                GraphicsElement.ClipRect_gm(cs_pm, r.X, r.Y, r.Width, r.Height);

                bool autosizeBarcode = false;

                if (context_pm.ControlType == ControlType.Barcode &&
                     !context_pm.BarcodeAutoSize)
                {
                    #region Barcode AutoSize
                   
                    // Natural size in points is pixels times 72 over the DPI: 600 pixels at 300
                    // DPI gives 144.
                    float newWidth = image.Width * 72f / image.dpiX_gm;
                    float newHeight = image.Height * 72f / image.dpiY_gm;

                    // Horizontal and upside-down barcodes are shrunk only in width, other
                    // orientations only in height; the other dimension keeps its natural size.
                    if (context_pm.BarcodeOrientation == DataReports.Barcodes.Orientation.Horizontal ||
                        context_pm.BarcodeOrientation == DataReports.Barcodes.Orientation.UpsideDown)
                    {
                        if (newWidth > r.Width)
                        {
                            newWidth = r.Width;
                            autosizeBarcode = true;
                        }
                    }
                    else
                    {
                        if (newHeight > r.Height)
                        {
                            newHeight = r.Height;
                            autosizeBarcode = true;
                        }
                    }

                    // A shrunk barcode is anchored at the box's top-left corner; a 144-point-wide
                    // barcode in a 100-point box is drawn 100 wide.
                    if (autosizeBarcode == true)
                    {
                        cs_pm.Write10_gm(string.Format("{0} 0 0 {1} {2} {3} cm ",
                        Converter_gm.ToString_gm(newWidth),
                        Converter_gm.ToString_gm(newHeight),
                        Converter_gm.ToString_gm(r.X),
                        Converter_gm.ToString_gm(r.Y - newHeight)
                        ));

                        cs_pm.Write10_gm(string.Format("/{0} Do",
                                image.NameRef_gm));
                    }
                    else
                    {
                        // With no shrink needed, this path writes nothing and the size mode below
                        // places the barcode.
                        newWidth = 0;
                        newHeight = 0;
                    }

                    #endregion
                }

                if (autosizeBarcode == false)
                {
                    // The cm operator maps the image's unit square onto the given size and
                    // lower-left corner, so stretching uses the box itself.
                    if (sizeMode_pm == SizeMode.StretchImage)
                    {
                        cs_pm.Write10_gm(string.Format("{0} 0 0 {1} {2} {3} cm ",
                            Converter_gm.ToString_gm(r.Width),
                            Converter_gm.ToString_gm(r.Height),
                            Converter_gm.ToString_gm(r.X),
                            Converter_gm.ToString_gm(r.Y - r.Height)
                            ));

                        cs_pm.Write10_gm(string.Format("/{0} Do",
                                image.NameRef_gm));

                    }
                    else if (sizeMode_pm == SizeMode.Zoom)
                    {
                        ZoomImage(out srcX,
                            out srcY,
                            out srcWidth,
                            out srcHeight,
                            r,
                            image.Width,
                            image.Height);

                        cs_pm.Write10_gm(string.Format("{0} 0 0 {1} {2} {3} cm ",
                            Converter_gm.ToString_gm(srcWidth),
                            Converter_gm.ToString_gm(srcHeight),
                            Converter_gm.ToString_gm(srcX),
                            Converter_gm.ToString_gm(srcY)
                            ));

                        cs_pm.Write10_gm(string.Format("/{0} Do",
                                image.NameRef_gm));
                    }
                    else
                    {
                        // Other size modes draw at natural size, placed by the picture alignment;
                        // any overflow is cut off by the clip set above.
                        srcWidth = image.Width * 72f / image.dpiX_gm;
                        srcHeight = image.Height * 72f / image.dpiY_gm;

                        ClipImage_pm(out srcX,
                            out srcY,
                            r,
                            srcWidth,
                            srcHeight,
                            context_pm.PictureAlignment);

                        cs_pm.Write10_gm(string.Format("{0} 0 0 {1} {2} {3} cm ",
                            Converter_gm.ToString_gm(srcWidth),
                            Converter_gm.ToString_gm(srcHeight),
                            Converter_gm.ToString_gm(srcX),
                            Converter_gm.ToString_gm(srcY)
                            ));

                        cs_pm.Write10_gm(string.Format("/{0} Do",
                                image.NameRef_gm));
                    }
                } //end check autosizeBarcode false

                GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);
                //Border

                PDFBorder.Draw(x,
                    y,
                    width,
                    height,
                    context_pm.Border,
                    ref info_pm,
                    ref cs_pm);

            }//end have image 
        }

        /// <summary>
        /// Returns the lower-left corner for an image of the given size in bound_pm, whose Y is its
        /// top edge. Top alignments subtract the image height from the top, and bottom alignments
        /// sit on the bottom edge. For a box at X 0, Y 500, 200 by 100, with a 100 by 50 image,
        /// Center gives x 50 and y 425.
        /// </summary>
        private static void ClipImage_pm(
            out float x_pm,
            out float y_pm,
            RectangleF bound_pm,
            float imgWidth_pm,
            float imgHeight_pm,
            DataReports.PictureAlignment align_pm)
        {
            if (align_pm == DataReports.PictureAlignment.TopLeft)
            {
                x_pm = bound_pm.X;
                y_pm = bound_pm.Y - imgHeight_pm;
            }
            else if (align_pm == DataReports.PictureAlignment.TopRight)
            {
                x_pm = bound_pm.Right - imgWidth_pm;
                y_pm = bound_pm.Y - imgHeight_pm;
            }
            else if (align_pm == DataReports.PictureAlignment.BottomLeft)
            {
                x_pm = bound_pm.X;
                y_pm = bound_pm.Y - bound_pm.Height;
            }
            else if (align_pm == DataReports.PictureAlignment.BottomRight)
            {
                x_pm = bound_pm.Right - imgWidth_pm;
                y_pm = bound_pm.Y - bound_pm.Height;
            }
            else if (align_pm == DataReports.PictureAlignment.Center)
            {
                x_pm = bound_pm.X + (bound_pm.Width - imgWidth_pm) / 2;
                y_pm = bound_pm.Y - (bound_pm.Height - imgHeight_pm) / 2 - imgHeight_pm;
            }
            else
            {
                // Any alignment not listed above falls back to the TopLeft placement.
                x_pm = bound_pm.X;
                y_pm = bound_pm.Y - imgHeight_pm;
            }
        }

        /// <summary>
        /// Fits the image inside bound_pm keeping its aspect ratio and centres it on the other
        /// axis. Only the ratio of the inputs matters, so pixel sizes serve directly. It first
        /// fills the height, and if that makes the image too wide, it fills the width instead. For
        /// example, a 400 by 100 image in a 200 by 100 box gets width 200, height 50, and a y 75
        /// below the top edge.
        /// </summary>
        internal static void ZoomImage(
            out float x_pm,
            out float y_pm,
            out float w_pm,
            out float h_pm,
            RectangleF bound_pm,
            float imgWidth_pm,
            float imgHeight_pm)
        {
            h_pm = bound_pm.Height;
            w_pm = bound_pm.Height * imgWidth_pm / imgHeight_pm;

            if (w_pm > bound_pm.Width)
            {
                w_pm = bound_pm.Width;
                h_pm = bound_pm.Width * imgHeight_pm / imgWidth_pm;
                x_pm = bound_pm.X;
                y_pm = bound_pm.Y - bound_pm.Height + (bound_pm.Height - h_pm) / 2;
            }
            else
            {
                x_pm = bound_pm.X + (bound_pm.Width - w_pm) / 2;
                y_pm = bound_pm.Y - bound_pm.Height;
            }
        }
    }
}
