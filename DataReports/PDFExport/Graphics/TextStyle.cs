namespace DataReports.PDFExport.Graphics
{
	/// <summary>Font, size in points and colour of a run of text.</summary>
	public class TextStyle
	{
		internal PDFFont Font_gm;
		internal float Size_gm;
		internal PDFColor Color_gm;

		public TextStyle(PDFFont font, float size, PDFColor color)
		{
			Font_gm = font;
			Size_gm = size;
			Color_gm = color ?? PDFColor.Black;
		}

		internal float LineHeight_gm
		{
			get { return Font_gm.GetAscent(Size_gm) - Font_gm.GetDescent(Size_gm); }
		}
	}

	/// <summary>One piece of input text with its style.</summary>
	internal class InputText_gm
	{
		internal string Text_gm;
		internal TextStyle Style_gm;
		internal bool RightToLeft_gm;

		internal InputText_gm(string text, TextStyle style, bool rtl)
		{
			Text_gm = text ?? string.Empty;
			Style_gm = style;
			RightToLeft_gm = rtl;
		}
	}

	internal class InputInfoList_gm : System.Collections.Generic.List<InputText_gm>
	{
		internal void Add_gm(InputText_gm input)
		{
			Add(input);
		}
	}
}
