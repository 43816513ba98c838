using System.Drawing;
using System.Drawing.Drawing2D;
using DataReports.PDFExport.Graphics;
namespace DataReports.PDFExport.Emf
{
	internal abstract class EmfPlusBrush_gm : EmfPlusObject_gm
	{
		internal abstract System.Drawing.Color GetForeColor_gm
		{
			get;
		}

		internal override EmfPlusObjectType_gm ObjectType_gm => EmfPlusObjectType_gm.Brush_gm;

		internal virtual bool HasAlpha_gm => false;

		internal abstract BrushType BrushType_gm
		{
			get;
		}

		internal EmfPlusBrush_gm(byte objId_pm)
			: base(objId_pm)
		{
		}

		internal virtual void SetBounds_gm(RectangleF rect)
		{
		}

		internal override void Draw_gm(ref EmfPlusGraphics_gm emfplusGraphics_pm)
		{
		}

		internal static EmfPlusBrush_gm Read_gm(byte objID, ref EmfPlusGraphics_gm emfplusGraphics_pm)
		{
			MetaInputBuffer_gm metaInput_gm = emfplusGraphics_pm.metaInput_gm;
			EmfPlusBrush_gm emfPlusBrush_gm = null;
			try
			{
				// The first 32-bit value is skipped; the second picks the brush kind.
				metaInput_gm.ReadUInt32_gm();
				switch (metaInput_gm.ReadUInt32_gm())
				{
				case 0u:
				{
					Color color = metaInput_gm.readEmfPlusARGBColor();
					// A solid brush is built with object id 128, not the objID passed in; the
					// texture image below is read with 128 too.
					emfPlusBrush_gm = new EmfPlusBrushSolidColor_gm(128, color);
					break;
				}
				case 1u:
				{
					HatchStyle hatchStyle = (HatchStyle)metaInput_gm.ReadUInt32_gm();
					Color foreColor_gm = metaInput_gm.readEmfPlusARGBColor();
					Color backColor_gm = metaInput_gm.readEmfPlusARGBColor();
					emfPlusBrush_gm = new EmfPlusBrushHatchFill_gm(objID, hatchStyle, backColor_gm, foreColor_gm);
					break;
				}
				case 2u:
				{
					EmfPlusBrushData flags_gm = (EmfPlusBrushData)metaInput_gm.ReadUInt32_gm();
					WrapMode wrapMode_gm = (WrapMode)metaInput_gm.ReadInt32_gm();
					Matrix transform_gm = new Matrix();
					if ((flags_gm & EmfPlusBrushData.Transform) == EmfPlusBrushData.Transform)
					{
						transform_gm = metaInput_gm.readXFORM_gm();
					}
					EmfPlusImage_gm emfPlusImage_gm = EmfPlusImage_gm.Read_gm(128, ref emfplusGraphics_pm);
					// A texture brush is made only when an image was read and wrap mode is not
					// Clamp; otherwise the method returns null.
					if (emfPlusImage_gm != null && emfPlusImage_gm.image_gm != null && wrapMode_gm != WrapMode.Clamp)
					{
						emfPlusBrush_gm = new EmfPlusBrushTextureFill_gm(objID, flags_gm, wrapMode_gm, transform_gm, emfPlusImage_gm);
					}
					break;
				}
				case 3u:
				{
					EmfPlusBrushPathGradient_gm emfPlusBrushPathGradient_gm = new EmfPlusBrushPathGradient_gm(objID);
					// Path gradients are kept as raw record data rather than parsed here.
					emfPlusBrushPathGradient_gm.emfPlusRawData_gm = emfplusGraphics_pm.GetEmfPlusRawData_gm();
					emfPlusBrush_gm = emfPlusBrushPathGradient_gm;
					break;
				}
				case 4u:
					emfPlusBrush_gm = EmfPlusBrushLinearGradient_gm.ReadBrush_gm(objID, ref emfplusGraphics_pm);
					break;
				}
			}
			catch
			{
				emfPlusBrush_gm = null;
			}
			return emfPlusBrush_gm;
		}
	}
	internal class EmfPlusBrushSolidColor_gm : EmfPlusBrush_gm
	{
		internal Color Color_gm;

		internal override BrushType BrushType_gm => BrushType.SolidColor;

		internal override Color GetForeColor_gm => Color_gm;

		internal override bool HasAlpha_gm
		{
			get
			{
				// Alpha 255 counts as opaque; every lower alpha counts as transparent.
				if (Color_gm.A >= byte.MaxValue)
				{
					return false;
				}
				return true;
			}
		}

		internal EmfPlusBrushSolidColor_gm(byte objId_pm, Color color)
			: base(objId_pm)
		{
			Color_gm = color;
		}

		internal override void Draw_gm(ref EmfPlusGraphics_gm emfplusGraphics_pm)
		{
			if (HasAlpha_gm && emfplusGraphics_pm.useAlphaBrush_gm)
			{
				// Maps alpha to the 0–1 range, e.g. A=128 gives about 0.502.
				float num = Color_gm.A / 255f;
				// The transparency graphics state must be set before the colour so the fill uses
				// it.
				ExtGState extGState = emfplusGraphics_pm.PageInfo_gm.AddExtGState_gm(1f, num);
				emfplusGraphics_pm.cs_gm.Write10_gm($"/{extGState.NameRef_gm} gs");
			}
			GraphicsElement.SetBrush_gm(new RGBColor(Color_gm), ref emfplusGraphics_pm.PageInfo_gm, ref emfplusGraphics_pm.cs_gm);
		}
	}
}
