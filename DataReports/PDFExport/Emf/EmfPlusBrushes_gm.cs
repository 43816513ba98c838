/*
 * Brush objects read from EMF+ records, each reduced to one solid colour. GetForeColor_gm yields
 * that colour, and Draw_gm hands it to GraphicsElement.SetBrush_gm along with the graphics' page
 * info and content stream.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport.Emf
{
	/// <summary>A hatch brush; PDF fills with the hatch's fore colour.</summary>
	internal class EmfPlusBrushHatchFill_gm : EmfPlusBrush_gm
	{
		internal HatchStyle hatchStyle_gm;
		internal Color backColor_gm, foreColor_gm;

		internal EmfPlusBrushHatchFill_gm(byte objId_pm, HatchStyle style, Color back, Color fore) : base(objId_pm)
		{
			hatchStyle_gm = style;
			backColor_gm = back;
			foreColor_gm = fore;
		}

		internal override BrushType BrushType_gm => BrushType.HatchFill;
		internal override Color GetForeColor_gm => foreColor_gm;

		internal override void Draw_gm(ref EmfPlusGraphics_gm g)
		{
			GraphicsElement.SetBrush_gm(new RGBColor(foreColor_gm), ref g.PageInfo_gm, ref g.cs_gm);
		}
	}

	/// <summary>A texture brush; PDF fills with the image's mean colour.</summary>
	internal class EmfPlusBrushTextureFill_gm : EmfPlusBrush_gm
	{
		internal EmfPlusBrushData flags_gm;
		internal WrapMode wrapMode_gm;
		internal Matrix transform_gm;
		internal EmfPlusImage_gm image_gm;
		Color _mean_pm;

		internal EmfPlusBrushTextureFill_gm(byte objId_pm, EmfPlusBrushData flags, WrapMode wrap, Matrix transform, EmfPlusImage_gm image) : base(objId_pm)
		{
			flags_gm = flags;
			wrapMode_gm = wrap;
			transform_gm = transform;
			image_gm = image;
			// The mean is found once, by drawing the whole image scaled down to a single pixel
			// with bilinear filtering and reading that pixel back.
			using (Bitmap one = new Bitmap(1, 1))
			{
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(one))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					g.DrawImage(image.image_gm, 0, 0, 1, 1);
				}
				_mean_pm = one.GetPixel(0, 0);
			}
		}

		internal override BrushType BrushType_gm => BrushType.TextureFill;
		internal override Color GetForeColor_gm => _mean_pm;

		internal override void Draw_gm(ref EmfPlusGraphics_gm g)
		{
			GraphicsElement.SetBrush_gm(new RGBColor(_mean_pm), ref g.PageInfo_gm, ref g.cs_gm);
		}
	}

	/// <summary>A path gradient brush, kept as its record; PDF fills with its centre colour.</summary>
	internal class EmfPlusBrushPathGradient_gm : EmfPlusBrush_gm
	{
		internal byte[] emfPlusRawData_gm;

		internal EmfPlusBrushPathGradient_gm(byte objId_pm) : base(objId_pm)
		{
		}

		internal override BrushType BrushType_gm => BrushType.PathGradient;

		/// <summary>Version, type, flags, wrap mode, then the centre colour.</summary>
		internal override Color GetForeColor_gm
		{
			get
			{
				// The centre colour sits at byte 16, after four 4-byte fields, and takes 4 bytes,
				// so shorter data falls back to black.
				if (emfPlusRawData_gm == null || emfPlusRawData_gm.Length < 20)
					return Color.Black;
				MetaInputBuffer_gm m = new MetaInputBuffer_gm(emfPlusRawData_gm) { position_gm = 16 };
				return m.readEmfPlusARGBColor();
			}
		}

		internal override void Draw_gm(ref EmfPlusGraphics_gm g)
		{
			// The colour is read again from the raw record on each call.
			GraphicsElement.SetBrush_gm(new RGBColor(GetForeColor_gm), ref g.PageInfo_gm, ref g.cs_gm);
		}
	}

	/// <summary>A linear gradient brush; PDF fills with the mean of its two colours.</summary>
	internal class EmfPlusBrushLinearGradient_gm : EmfPlusBrush_gm
	{
		internal RectangleF rect_gm;
		internal Color startColor_gm, endColor_gm;

		internal EmfPlusBrushLinearGradient_gm(byte objId_pm) : base(objId_pm)
		{
		}

		internal override BrushType BrushType_gm => BrushType.LinearGradient;

		/// <summary>
		/// Each channel is averaged with integer division, e.g. red 255 and 0 give 127.
		/// </summary>
		internal override Color GetForeColor_gm => Color.FromArgb((startColor_gm.A + endColor_gm.A) / 2, (startColor_gm.R + endColor_gm.R) / 2,
			(startColor_gm.G + endColor_gm.G) / 2, (startColor_gm.B + endColor_gm.B) / 2);

		/// <summary>Flags, wrap mode, the rectangle, then start and end colours.</summary>
		internal static EmfPlusBrush_gm ReadBrush_gm(byte objID, ref EmfPlusGraphics_gm g)
		{
			MetaInputBuffer_gm m = g.metaInput_gm;
			EmfPlusBrushLinearGradient_gm b = new EmfPlusBrushLinearGradient_gm(objID);
			// Flags and wrap mode are read only to move past them.
			m.ReadUInt32_gm();
			m.ReadInt32_gm();
			// C# evaluates arguments left to right, so the four floats are taken as x, y, width
			// and height in stream order.
			b.rect_gm = new RectangleF(m.ReadSingle_gm(), m.ReadSingle_gm(), m.ReadSingle_gm(), m.ReadSingle_gm());
			b.startColor_gm = m.readEmfPlusARGBColor();
			// The reader is left just after the end colour.
			b.endColor_gm = m.readEmfPlusARGBColor();
			return b;
		}

		internal override void Draw_gm(ref EmfPlusGraphics_gm g)
		{
			GraphicsElement.SetBrush_gm(new RGBColor(GetForeColor_gm), ref g.PageInfo_gm, ref g.cs_gm);
		}
	}
}
