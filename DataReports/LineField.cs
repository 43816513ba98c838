/*
 * Builds the page fields for line controls. Their geometry lives in two end points in
 * LineBaseData, and the X, Y, Width and Height overrides derive a bounding box from them. GetNew
 * makes a copy for one column from the template in mPField. It takes per-column end points from
 * colLineBaseData for columns above 0 and rebuilds the data from the control when a flag shows a
 * change. Render moves the end points by the page and row offsets and converts them to device
 * units when needed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//--------------------------------------------------------------
	internal class LineField : PageField
	{	
		/// <summary>
		/// Color, style and weight of the line, handed to RenderLine_zm.
		/// </summary>
		internal LineData			linedata;
		/// <summary>
		/// The two end points X1, Y1, X2 and Y2.
		/// </summary>
		internal LineBaseData	linebasedata;
		internal LineInfo	Info;
		//--------------------------------------------------------	
		internal LineField() {}
		//--------------------------------------------------------	
		internal LineField(ref obtaDexControl c) : base(ref c)
		{
			// Lines keep their geometry in end points, not in the base bound, so the position and
			// size properties are overridden below.
			obtaDexLine line					= (obtaDexLine)c;
		
			linedata						= new LineData(ref line);
			// Built here with false, while GetNew passes true when it rebuilds changed geometry.
			linebasedata					= new LineBaseData(ref line, false);
			Info				= new LineInfo(ref line);
			
			Info.template		= this;
		}
		//--------------------------------------------------------	
		internal static LineField GetNew(ref mainPageField mPField, int colIdx_pm)
		{
			LineField	linfield			= mPField.linField;
			PropertiesChanged	propertieschanged	= mPField.propertieschanged;
			obtaDexLine line = linfield.Info.Line;
			LineField line2 = new LineField();

			line2.colIdx = colIdx_pm;
			line2.control = linfield.control;
			line2.visible = line.Visible;
			line2.Info = linfield.Info;

			if (propertieschanged.Line == PropertiesChanged.NoChange)
				line2.linedata = linfield.linedata;
			else
				line2.linedata = new LineData(ref line);

			// Column copies above 0 use colLineBaseData[colIdx] when that list exists; otherwise
			// they use the template's end points.
			if (propertieschanged.LineBase == PropertiesChanged.NoChange)
				line2.linebasedata = (colIdx_pm > 0) && (mPField.colLineBaseData != null) ? mPField.colLineBaseData[colIdx_pm] : linfield.linebasedata;
			else
				line2.linebasedata = new LineBaseData(ref line, true);

			return line2;
		}
		//--------------------------------------------------------	
		internal static LineField Clone(ref LineField linField_pm)
		{
			// Only the end points are cloned, so moving the clone leaves the source line in place.
			// Line data is taken from the source, and no border is set.
			return new LineField 
			{   
				colIdx			= linField_pm.colIdx,
				control			= linField_pm.control,
				linedata		= linField_pm.linedata,
				linebasedata	= LineBaseData.Clone(ref linField_pm.linebasedata),
				visible			= linField_pm.visible,
				IsClone			= true,
				Info			= linField_pm.Info, 
				SplitInfo		= linField_pm.SplitInfo,
			};
		}
		//-------------------------------------------------------
		internal override float X		{ get { return linebasedata.X1 > linebasedata.X2 ? linebasedata.X2 : linebasedata.X1; } }
		//--------------------------------------------------------
		internal override float Y		{ get { return GetTop_pm(ref linebasedata); }	set { LineBaseData.SetY(ref linebasedata, value - GetTop_pm(ref linebasedata)); } }
		/// <summary>
		/// Absolute difference of the Y values; for Y1 = 3 and Y2 = 1 the height is 2, whichever
		/// end comes first.
		/// </summary>
		internal override float Height
		{ 
			get { return linebasedata.Y1 > linebasedata.Y2 ? linebasedata.Y1 - linebasedata.Y2 : linebasedata.Y2 - linebasedata.Y1; } 
		}
		/// <summary>
		/// Absolute difference of the X values, computed the same way as Height.
		/// </summary>
		internal override float Width
		{ 
			get { return linebasedata.X1 > linebasedata.X2 ? linebasedata.X1 - linebasedata.X2 : linebasedata.X2 - linebasedata.X1; } 
		}
		//--------------------------------------------------------
		private static float GetTop_pm(ref LineBaseData linebase_pm)
		{
			// Returns the smaller Y as the top. The Y setter passes the new top minus this value
			// to SetY; for a top of 2 and a new Y of 5 that is 3.
			return linebase_pm.Y1 > linebase_pm.Y2 ? linebase_pm.Y2 : linebase_pm.Y1;
		}
		//-------------------------------------------------------
		internal static void Render(Graphics g, LineField lineField_pm, float pagetop_pm, float pageleft_pm, float pagerowtop_pm, bool scaleXY_pm)
		{
			LineData linedata = lineField_pm.linedata;
			LineBaseData base0 = lineField_pm.linebasedata;

			float X1, Y1, X2, Y2;
			float rowtop;

			// In display units inches are scaled to 96 per inch and by the screen dpi factor; the
			// page offsets are scaled only when scaleXY is set. Otherwise everything is already in
			// page units and is only offset.
			if (g.PageUnit == GraphicsUnit.Display)
			{
				float scDpi = obtaDexGraphics_zm.GetScaleDpi();

				// Example with scDpi 1, scaleXY false, pagetop 10 and pagerowtop 0.5: rowtop is 10
				// + 48 = 58.
				rowtop		= pagetop_pm * (scaleXY_pm ? scDpi : 1) + 
					pagerowtop_pm * 96 * scDpi;

				// End points in inches become display units: for X1 = 1 and scDpi 1 that is 96,
				// plus the left offset.
				X1			= base0.X1 * 96 * scDpi + pageleft_pm * (scaleXY_pm ? scDpi : 1);
				Y1			= base0.Y1 * 96 * scDpi + rowtop;
				X2			= base0.X2 * 96 * scDpi + pageleft_pm * (scaleXY_pm ? scDpi : 1);
				Y2			= base0.Y2 * 96 * scDpi + rowtop;
			}
			else
			{
				// In other units the end points are used as they are and only the offsets are
				// added.
				rowtop		= pagetop_pm + pagerowtop_pm;

				X1			= base0.X1 + pageleft_pm;
				Y1			= base0.Y1 + rowtop;
				X2			= base0.X2 + pageleft_pm;
				Y2			= base0.Y2 + rowtop;
			}

			obtaDexGraphics_zm.RenderLine_zm(ref g, 
				X1, Y1, X2, Y2,
				linedata.LineColor, linedata.LineStyle, linedata.LineWeight);
		}
	}
}
