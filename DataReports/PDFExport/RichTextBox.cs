using DataReports.PDFExport.Element;
using System.Drawing.Imaging;
using System.Drawing;
using DataReports.PDFExport.Emf;

namespace DataReports.PDFExport
{
	internal class RichTextBox
	{
		internal RichTextBox()
		{ }

		/// <summary>
		/// Rich text is asked for as a metafile, except under Mono, whose metafiles record nothing:
		/// there it comes as a bitmap.
		/// </summary>
		internal static readonly bool UseMetafile_gm = System.Type.GetType("Mono.Runtime") == null;

		/// <summary>
		/// A metafile becomes a form XObject; a bitmap (rich text rendered where metafiles record
		/// nothing) is placed like a picture; no image leaves the page unchanged.
		/// Inch positions become points by multiplying by 72.
		/// </summary>
		internal static void Draw(float left_pm, float top_pm, ControlContext context_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			if (!(context_pm.Image is Metafile))
			{
				if (context_pm.Image != null)
					ImageBox.Draw(left_pm, top_pm, context_pm, ref info_pm, ref cs_pm);
				return;
			}

			float X = (context_pm.X * 72) + left_pm;
			float Y = (context_pm.Y * 72) + top_pm;

			float Width = (context_pm.Width * 72);
			float Height = (context_pm.Height * 72);

			EmfGraphics emfGraph = new EmfGraphics(Width, Height, info_pm.Document_gm, true);
			emfGraph.ReadMetafile_gm((Metafile)context_pm.Image);

			Element.IFormXObject form = emfGraph as IFormXObject;

			// Height is recomputed from the form's aspect ratio, e.g. Width 144 over a form 100
			// wide and 200 high gives Height 288 and scale 1.44.
			Height = Width * (form.Height / form.Width);
			float scale = Height / form.Height;

			new Graphics.FormXObject((Element.PdfObject)form, X, Y, Width, Height, scale, 0, new Graphics.RGBColor(context_pm.BackColor), null, null).Draw_gm(ref info_pm, ref cs_pm);

			PDFBorder.Draw(X, Y, Width, Height, context_pm.Border, ref info_pm, ref cs_pm);
		}
	}
}
