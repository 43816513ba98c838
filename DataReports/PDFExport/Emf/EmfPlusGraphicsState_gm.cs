/*
 * Holds one EMF+ drawing state: the current pen, brush, font, world and path transforms, clip,
 * path and page unit. Clone_gm copies it by reference into a new or given state.
 */
using System.Drawing.Drawing2D;
using DataReports.PDFExport.Graphics;
namespace DataReports.PDFExport.Emf
{
	internal class EmfPlusGraphicsState_gm
	{
		internal EmfPlusPen_gm emfPlusPen_gm;
		internal EmfPlusBrush_gm emfPlusBrush_gm;
		internal EmfPlusFont_gm emfPlusFont_gm;
		internal Matrix transform_gm;
		internal Matrix pathTransform_gm;
		internal PathElement clip_gm;
		internal PathElement path_gm;
		internal UnitType PageUnit_gm;
		internal Matrix PageUnitTransform_gm;

		internal EmfPlusGraphicsState_gm()
		{
			// A new state starts with identity transforms, pixel units and no pen, brush, font,
			// clip or path.
			Reset_gm();
		}

		internal void Reset_gm()
		{
			emfPlusPen_gm = null;
			emfPlusBrush_gm = null;
			emfPlusFont_gm = null;
			transform_gm = new Matrix();
			pathTransform_gm = new Matrix();
			clip_gm = null;
			path_gm = null;
			PageUnit_gm = UnitType.Pixel;
			PageUnitTransform_gm = null;
		}

		internal EmfPlusGraphicsState_gm Clone_gm()
		{
			return Clone_gm(new EmfPlusGraphicsState_gm());
		}

		/// <summary>
		/// Copies are shallow, so both states share the same matrices and path objects. Page unit
		/// fields are not copied, and the target keeps its own values.
		/// </summary>
		internal EmfPlusGraphicsState_gm Clone_gm(EmfPlusGraphicsState_gm gs)
		{
			gs.emfPlusPen_gm = emfPlusPen_gm;
			gs.emfPlusBrush_gm = emfPlusBrush_gm;
			gs.emfPlusFont_gm = emfPlusFont_gm;
			gs.transform_gm = transform_gm;
			gs.pathTransform_gm = pathTransform_gm;
			gs.clip_gm = clip_gm;
			gs.path_gm = path_gm;
			return gs;
		}
	}
}
