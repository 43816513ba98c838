/*
 * Holds an EMF+ pen and an EMF+ font. The pen's Draw_gm selects it into the PDF stroke state,
 * using its width and the fore colour of its brush, or black when it has no brush, always with a
 * solid line. The font object only keeps the System.Drawing font for later use.
 */
using System.Drawing;

namespace DataReports.PDFExport.Emf
{
	/// <summary>An EMF+ pen: width and the brush it strokes with.</summary>
	internal class EmfPlusPen_gm : EmfPlusObject_gm
	{
		internal float width_gm;
		internal EmfPlusBrush_gm brush_gm;

		internal EmfPlusPen_gm(byte objId_pm, float width, EmfPlusBrush_gm brush) : base(objId_pm)
		{
			width_gm = width;
			brush_gm = brush;
		}

		internal override EmfPlusObjectType_gm ObjectType_gm => EmfPlusObjectType_gm.Pen_gm;

		internal override void Draw_gm(ref EmfPlusGraphics_gm g)
		{
			Color c = brush_gm != null ? brush_gm.GetForeColor_gm : Color.Black;
			// Sets the line width, the stroke colour and an empty dash array, which PDF draws as a
			// solid line.
			Graphics.GraphicsElement.SetPen_gm(width_gm, new Graphics.RGBColor(c), Element.LineStyle.Solid, ref g.PageInfo_gm, ref g.cs_gm);
		}
	}

	/// <summary>An EMF+ font: the System.Drawing font it describes.</summary>
	internal class EmfPlusFont_gm : EmfPlusObject_gm
	{
		internal Font font_gm;

		internal EmfPlusFont_gm(byte objId_pm, Font font) : base(objId_pm)
		{
			font_gm = font;
		}

		internal override EmfPlusObjectType_gm ObjectType_gm => EmfPlusObjectType_gm.Font_gm;
	}
}
