/*
 * Draws a form XObject onto a page. It optionally fills a background box first, then places the
 * object with a uniform scale, its origin at the lower-left corner of the box.
 */
namespace DataReports.PDFExport.Graphics
{
	/// <summary>Places a form XObject (e.g. rendered rich text) scaled into a box of the page.</summary>
	internal class FormXObject : GraphicsElement
	{
		Element.PdfObject _xobj_pm;
		float _x_pm, _yTop_pm, _w_pm, _h_pm, _scale_pm, _rotate_pm;
		PDFColor _back_pm;

		internal FormXObject(Element.PdfObject xobj, float x, float yTop, float w, float h, float scale, float rotate, PDFColor back, object layer, object clip)
		{
			_xobj_pm = xobj;
			_x_pm = x; _yTop_pm = yTop; _w_pm = w; _h_pm = h; _scale_pm = scale; _rotate_pm = rotate;
			_back_pm = back;
		}

		internal override void Draw_gm(ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			// Registers the object in the page resources and draws it by the returned object's
			// name.
			Element.PdfObject x = info.AddXObject_gm(_xobj_pm);
			// The background is skipped when it is null, Transparent, or an RGB colour with alpha
			// 0.
			if (_back_pm != null && _back_pm != PDFColor.Transparent && !(_back_pm is RGBColor && ((RGBColor)_back_pm).A_gm == 0))
				DrawRectFill_gm(_x_pm, _yTop_pm, _w_pm, _h_pm, _back_pm, ref info, ref cs);
			float s = _scale_pm;
			// The q/Q pair keeps the scaling and move from affecting anything drawn later.
			cs.Write10_gm("q");
			// yTop + h is the bottom of the box in report space, and InvertY_gm turns it into the
			// PDF y of the lower-left corner.
			cs.Write10_gm(string.Format("{0} 0 0 {0} {1} {2} cm", Converter_gm.ToString_gm(s), Converter_gm.ToString_gm(_x_pm), Converter_gm.ToString_gm(info.InvertY_gm(_yTop_pm + _h_pm))));
			cs.Write10_gm("/" + x.NameRef_gm + " Do");
			cs.Write10_gm("Q");
		}
	}
}
