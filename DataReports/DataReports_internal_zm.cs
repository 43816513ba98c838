/*
 * Holds small snapshot classes that copy layout, color, image, margin and barcode settings out of
 * report controls, so a page field keeps its own copy of them. Barcode settings are split into
 * groups: bars, caption, code text, UPC supplement, and base type with resolution. Each group is
 * filled by reading one obtaDexBarcode that is passed by ref. BoundData carries a field's position
 * and size. Its static setters change an instance in place only when IsNew is true; otherwise they
 * point the caller's reference at a fresh copy, leaving the old object alone. ColorData and
 * ImageData compare first by reference, then by value.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace DataReports
{
    internal class BarData
    {
        internal float BarHeight;
        internal Barcodes.Code11CheckSum Code11CheckSumType;
        internal bool EnableCheckSum;
        internal string FNC1Substitute;
        internal float Module;
        internal Barcodes.MSICheckSum MSICheckSumType;
        internal Barcodes.CodaBarStartStopPair StartStopPair;
        internal float WideNarrowRatio;

        /// <summary>
        /// Reads each barcode setting once. Assigning new values on the barcode afterwards does not
        /// change this snapshot.
        /// </summary>
        internal BarData(ref obtaDexBarcode bc)
        {
            BarHeight = bc.BarHeight;
            Code11CheckSumType = bc.Code11CheckSumType;
            EnableCheckSum = bc.EnableCheckSum;
            FNC1Substitute = bc.FNC1Substitute;
            Module = bc.Module;
            MSICheckSumType = bc.MSICheckSumType;

            StartStopPair = bc.StartStopPair;
            WideNarrowRatio = bc.WideNarrowRatio;
        }

    }

    internal class BarCapData
    {
        internal Barcodes.TextAlignment CaptionAlignment;
        internal Font CaptionFont;
        internal float CaptionSpace;
        internal Barcodes.CaptionType CaptionType;

        internal BarCapData(ref obtaDexBarcode bc)
        {
            CaptionAlignment = bc.CaptionAlignment;
            CaptionFont = bc.CaptionFont;
            CaptionSpace = bc.CaptionSpace;
            CaptionType = bc.CaptionType;
        }

    }

    internal class BarTextData
    {
        internal Barcodes.TextAlignment CodeTextAlignment;
        internal bool CodeTextAsSymbol;
        internal Font CodeTextFont;
        internal float CodeTextSpace;
        internal bool CodeTextVisible;

        internal BarTextData(ref obtaDexBarcode bc)
        {
            CodeTextAlignment = bc.CodeTextAlignment;
            CodeTextAsSymbol = bc.CodeTextAsSymbol;
            CodeTextFont = bc.CodeTextFont;
            CodeTextSpace = bc.CodeTextSpace;
            CodeTextVisible = bc.CodeTextVisible;
        }

    }


    internal class MarginData
    {
        internal float Top;
        internal float Bottom;
        internal float Right;
        internal float Left;
        /// <summary>
        /// The arguments come in top, bottom, right, left order, so a caller that swaps right and
        /// left mirrors the margins.
        /// </summary>
        internal MarginData(float top_pm, float bottom_pm, float right_pm, float left_pm)
        {
            Top = top_pm;
            Bottom = bottom_pm;
            Right = right_pm;
            Left = left_pm;
        }
    }

    internal class BarUPCData
    {
        internal Barcodes.UPCSupplement UPC;
        internal string UPCText;
        internal float UPCLeftPad;

        internal BarUPCData(ref obtaDexBarcode bc)
        {
            UPC = bc.UPCSupplement;
            UPCText = bc.UPCSupplementText;
            UPCLeftPad = bc.SupplementLeftPad;
        }
    }

    internal class BarBaseData
    {
        internal bool AutoSize;
        internal Barcodes.BarCodeType BarcodeType;
        internal Barcodes.Orientation Orientation;
        internal GraphicsUnit Unit;
        internal float DpiX;
        internal float DpiY;

        internal BarBaseData(ref obtaDexBarcode bc)
        {
            AutoSize = bc.AutoSize;
            BarcodeType = bc.BarcodeType;
            Orientation = bc.Orientation;
            Unit = bc.Unit;
            DpiX = bc.DpiX;
            DpiY = bc.DpiY;
        }
    }

    /// <summary>
    /// Position and size of a field. GetNew in the field classes can give the same instance, taken
    /// from the template or the column bounds, to several fields. IsNew marks an instance that the
    /// setters below may change in place.
    /// </summary>
    internal class BoundData
    {
        internal float X;
        internal float Y;
        internal float Width;
        internal float Height;
        internal bool IsNew;

        internal BoundData(float x_pm, float y_pm, float width_pm, float height_pm, bool isnew_pm)
        {
            X = x_pm;
            Y = y_pm;
            Width = width_pm;
            Height = height_pm;
            IsNew = isnew_pm;
        }

        /// <summary>
        /// Works as copy-on-write. When Y differs and the instance is not marked new, the ref is
        /// pointed at a new IsNew copy holding the new Y, and the old object, which other fields
        /// may hold, stays unchanged. An instance marked new is changed in place. An equal value
        /// does nothing and makes no copy.
        /// </summary>
        internal static void SetY(ref BoundData bounddata_pm, float y_pm)
        {
            if (bounddata_pm.Y != y_pm)
            {
                if (!bounddata_pm.IsNew)
                {
                    bounddata_pm = new BoundData(bounddata_pm.X, y_pm, bounddata_pm.Width, bounddata_pm.Height, true);
                    return;
                }
                bounddata_pm.Y = y_pm;
            }
        }

        /// <summary>
        /// Follows the same copy-on-write rule as SetY, applied to Height.
        /// </summary>
        internal static void SetHeight(ref BoundData bounddata_pm, float height_pm)
        {
            if (bounddata_pm.Height != height_pm)
            {
                if (!bounddata_pm.IsNew)
                {
                    bounddata_pm = new BoundData(bounddata_pm.X, bounddata_pm.Y, bounddata_pm.Width, height_pm, true);
                    return;
                }
                bounddata_pm.Height = height_pm;
            }
        }

        /// <summary>
        /// Follows the same copy-on-write rule as SetY, applied to Width.
        /// </summary>
        internal static void SetWidth(ref BoundData bounddata_pm, float width_pm)
        {
            if (bounddata_pm.Width != width_pm)
            {
                if (!bounddata_pm.IsNew)
                {
                    bounddata_pm = new BoundData(bounddata_pm.X, bounddata_pm.Y, width_pm, bounddata_pm.Height, true);
                    return;
                }
                bounddata_pm.Width = width_pm;
            }
        }

        /// <summary>
        /// Always returns an independent copy marked IsNew, so the setters can then adjust it in
        /// place without touching the source.
        /// </summary>
        internal static BoundData Clone(ref BoundData bounddata_pm)
        {
            return new BoundData(bounddata_pm.X, bounddata_pm.Y, bounddata_pm.Width, bounddata_pm.Height, true);
        }

        /// <summary>
        /// Copies with X shifted by delX_pm; for example, X 1.5 and delX 2.0 give 3.5. Here the
        /// caller picks IsNew, and passing false makes later setter calls on the copy copy it
        /// again.
        /// </summary>
        internal static BoundData Clone(ref BoundData bounddata_pm, float delX_pm, bool isNew_pm)
        {
            return new BoundData(bounddata_pm.X + delX_pm, bounddata_pm.Y, bounddata_pm.Width, bounddata_pm.Height, isNew_pm);
        }

    }

    internal class CheckData
    {
        internal RectangleF CheckBound;
        internal RectangleF StringBound;
        internal string Text;

        internal CheckData(RectangleF checkbound_pm, RectangleF stringbound_pm, string text_pm)
        {
            CheckBound = checkbound_pm;
            StringBound = stringbound_pm;
            Text = text_pm;
        }
    }

    internal class ColorData
    {
        internal Color BackColor;
        internal Color ForeColor;

        /// <summary>
        /// Takes the fore color first, although BackColor is declared first. Callers pass
        /// (ForeColor, BackColor).
        /// </summary>
        internal ColorData(Color forecolor_pm, Color backcolor_pm)
        {
            BackColor = backcolor_pm;
            ForeColor = forecolor_pm;
        }

        /// <summary>
        /// Returns true for the same reference, or for equal BackColor and ForeColor.
        /// System.Drawing's Color equality also compares the name and known-color state, so
        /// Color.Red and Color.FromArgb(255, 0, 0) count as different here.
        /// </summary>
        internal static bool IsEqual(ColorData obj1, ColorData obj2)
        {
            if (obj1 == obj2)
            {
                return true;
            }
            if ((obj1.BackColor == obj2.BackColor) && (obj1.ForeColor == obj2.ForeColor))
            {
                return true;
            }
            return false;
        }
    }

    internal class ImageData
    {
        internal PictureAlignment PictureAlignment;
        internal SizeMode SizeMode;
        internal Color BackColor;

        internal ImageData(PictureAlignment picturealignment_pm, SizeMode sizemode_pm, Color backcolor_pm)
        {
            PictureAlignment = picturealignment_pm;
            SizeMode = sizemode_pm;
            BackColor = backcolor_pm;
        }

        /// <summary>
        /// Checks the same reference first; otherwise all three settings must match, and BackColor
        /// follows the same Color equality rule as ColorData.
        /// </summary>
        internal static bool IsEqual(ImageData obj1, ImageData obj2)
        {
            if (obj1 == obj2)
            {
                return true;
            }
            if ((obj1.PictureAlignment == obj2.PictureAlignment) && (obj1.SizeMode == obj2.SizeMode) && (obj1.BackColor == obj2.BackColor))
            {
                return true;
            }
            return false;
        }
    }
}
