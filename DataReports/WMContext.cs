/*
 * Exposes a watermark through the ControlContext members, so code that draws controls can draw it
 * too. It never calls a base SetContext; its overrides read the watermark and the print bounds
 * passed to the constructor. Every setter is ignored, and ControlType reports TextBox. Base
 * members that are not overridden see the state left by the base constructor, so LineHeight reads
 * -1 and OutputFormat reads null.
 */
using System.Drawing;

namespace DataReports
{
    public class WMContext : ControlContext
    {
        private RectangleF _printBound_pm;
        private WaterMark _wMark_pm;

        public WMContext(WaterMark wMark_pm, RectangleF printBound)
            :base()
        {
            _wMark_pm = wMark_pm;
            _printBound_pm = printBound;
        }

        /// <summary>
        /// Position and size are the full print bounds passed in, not a field's bounds.
        /// </summary>
        public override float X{get{return _printBound_pm.X;}}
        public override float Y{get{return _printBound_pm.Y;}}
        public override float Width{get{return _printBound_pm.Width;}}
        public override float Height{get{return _printBound_pm.Height;}}
        public override bool Visible
        {
            get{return _wMark_pm.Visible;}
            set{}
        }
        public override Border Border
        {
            // A watermark has no border, and its background is always Transparent.
            get{return null;}
            set{}
        }
        public override Color ForeColor
        {
            get{return _wMark_pm.ForeColor;}
            set{}
        }
        public override Color BackColor
        {
            get{return Color.Transparent;}
            set{}
        }
        public override Font Font
        {
            get{return _wMark_pm.Font;}
            set{}
        }
        /// <summary>
        /// Unlike the base class, which always reports 0, these come from the watermark.
        /// </summary>
        public override int TextTransparency{get{return _wMark_pm.TextTransparency;}}
        public override int ImageTransparency{get{return _wMark_pm.ImageTransparency;}}
        public override ContentAlignment TextAlign
        {
            get{return _wMark_pm.TextAlign;}
            set{}
        }
        public override bool RightToLeft
        {
            get{return _wMark_pm.RightToLeft;}
            set{}
        }
        public override Angle TextAngle
        {
            get{return _wMark_pm.StdTxtAngle_zm;}
            set{}
        }
        public override string Text
        {
            get{return _wMark_pm.Text;}
            set{}
        }
        public override PictureAlignment PictureAlignment
        {
            get{return _wMark_pm.ImageAlignment;}
            set{}
        }
        public override SizeMode SizeMode
        {
            get{return _wMark_pm.ImageSizeMode;}
            set{}
        }
        public override Image Image
        {
            get{return _wMark_pm.Image;}
            set{}
        }
        public override ControlType ControlType{get{return ControlType.TextBox;}}
    }
}
