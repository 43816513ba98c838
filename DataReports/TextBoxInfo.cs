/*
 * Estimates how much text a text box holds and uses that to grow or shrink a text box field's
 * height to fit its value. The constructor derives LineSpace, MaxText and MaxLine from the font
 * and box size. sizeField uses these as quick checks before measuring through GDI+, and GetString
 * produces the text measured. Box sizes are in inches, pad_pm in points.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//-----------------------------------------------------------------------------	
	internal class TextBoxInfo
	{
		private static int				pad_pm = 2;	
	
		internal int					MaxText;
		internal int					MaxLine;
		internal float					LineSpace;
		internal obtaDexField				Field;
		internal object					memValue;
		internal obtaDexTextBox			TextBox;
		internal TextBoxField			template;
		//-----------------------------------------------------------
		internal TextBoxInfo()
		{
		}
		//-----------------------------------------------------------
		internal TextBoxInfo(ref obtaDexTextBox tb_pm)
		{
            TextBox = tb_pm;

			TextBoxInfo info = this;

			SetTextLimit_pm(ref info);
		}
		//-----------------------------------------------------------
		internal object TextBoxValue	{ get { return TextBox.Value; } }
		//-----------------------------------------------------------
		internal AggregateType SummFx	{ get { return TextBox.SummaryFunc; } }
		//-----------------------------------------------------------
		internal string OutputFormat	{ get { return TextBox.OutputFormat; } }
		//-----------------------------------------------------------
		private static void SetTextLimit_pm(ref TextBoxInfo txtInfo_pm)
		{
			Font	font	= txtInfo_pm.TextBox.TextFont;
			bool		wrap	= txtInfo_pm.TextBox.WordWrap;
			// Width becomes points less 2 points of padding on each side, and height stays in
			// inches less the same padding.
			float		width	= txtInfo_pm.TextBox.Width * 72 - 2 * pad_pm;
			float		height	= txtInfo_pm.TextBox.Height - 2 * (pad_pm / 72f);

			FontFamily	ff			= font.FontFamily;
			float		fontSize	= font.SizeInPoints;

			// LineSpace is in inches: a family with line spacing of 1.2 em at 12 points gives 1.2
			// × 12 / 72 = 0.2 inch.
			txtInfo_pm.LineSpace	= ff.GetLineSpacing(font.Style) * fontSize / (ff.GetEmHeight(font.Style) * 72);
			// Treats each character as one font size wide, so a 2-inch box leaves 140 usable
			// points, and a 10-point font gives 14 characters.
			txtInfo_pm.MaxText		= (int)Math.Floor(width / fontSize);

			if (wrap) txtInfo_pm.MaxLine = (int)Math.Floor(height / txtInfo_pm.LineSpace);
			else	  txtInfo_pm.MaxLine = 1;
		}
		//-----------------------------------------------------------
		internal static float sizeField(ref TextBoxField tbxField_pm, ref BoundData obound_pm)
		{
			// Null values and boxes that cannot grow keep their height; the bottom edge is
			// returned either way.
			if (tbxField_pm.Value != null)
			{
				BoundData tbxbound		= tbxField_pm.bounddata;
				TextBoxInfo info		= tbxField_pm.Info;
				obtaDexTextBox t			= info.TextBox;

				if (t.CanGrow)
				{
					int	MaxText			= info.MaxText;
					int	MaxLine			= info.MaxLine;
					float lineSpace		= info.LineSpace;
					string txt			= GetString(tbxField_pm.Value, info.OutputFormat);

					float	newheight;

					if (t.MultiLine)
					{
						StringFormat stringFormat	= tbxField_pm.textdata.StringFormat;

						// Multi-line boxes are always measured. The height is lowered only with
						// CanShrink but raised whenever needed.
						newheight = obtaDexGraphics_zm.GetCharRangeHeight(ref stringFormat, ref tbxField_pm.textdata.Font, ref txt, tbxbound.Width, pad_pm) - lineSpace/2;

						if (newheight < tbxField_pm.bounddata.Height)
						{
							if (t.CanShrink)
								BoundData.SetHeight(ref tbxField_pm.bounddata, newheight);
						}
						else
							BoundData.SetHeight(ref tbxField_pm.bounddata, newheight);
					}
					else if (obound_pm.Width < tbxbound.Width ||
							obound_pm.Height < tbxbound.Height ||
							 txt.Length > MaxText * MaxLine ||
							 lineSpace > tbxField_pm.bounddata.Height)
					{
						// Single-line boxes are measured only when the bound exceeds the original,
						// the text exceeds MaxText times MaxLine, or a line is taller than the
						// box.
						newheight = GetHeight_pm(ref tbxField_pm.textdata, tbxbound.Width, ref txt);

						if (newheight < tbxField_pm.bounddata.Height)
						{
							if (t.CanShrink)
								BoundData.SetHeight(ref tbxField_pm.bounddata, newheight);
						}
						else
							BoundData.SetHeight(ref tbxField_pm.bounddata, newheight);
					}
					else if (t.CanShrink && txt.Length <= MaxText && MaxLine > 1)
					{
						// Text within one estimated line, in a box with room for several lines,
						// can only shrink the box.
						newheight = GetHeight_pm(ref tbxField_pm.textdata, tbxbound.Width, ref txt);

						if (newheight < tbxField_pm.bounddata.Height)
							BoundData.SetHeight(ref tbxField_pm.bounddata, newheight);
					}
				}
			}

			return tbxField_pm.bounddata.Y + tbxField_pm.bounddata.Height;
		}
		//--------------------------------------------------------------------
		private static float GetHeight_pm(ref TextData txtdata_pm, float width_pm, ref string txt_pm)
		{
			Graphics g = obtaDexGraphics_zm.GetGraphics_zm();

			GraphicsUnit pgU = g.PageUnit;

			float height = 0;

			try
			{
				int pad	= 2 * pad_pm;

				// Measured in pixels of the 96-dpi measuring bitmap (libgdiplus measures in pixels
				// whatever the page unit); the padding is in points, the result in inches.
				g.PageUnit = GraphicsUnit.Display;

				// A 2-inch width is 140 points, so the layout width is 186 pixels. A 32-pixel
				// result is 24 points, plus 4 of padding, giving 28/72 ≈ 0.39 inch.
				height = (g.MeasureString(txt_pm, 
					txtdata_pm.Font,
					(int)((width_pm * 72 - pad) * 96 / 72),
					txtdata_pm.StringFormat).Height * 72 / 96 + pad) / 72f;
			}
			finally
			{
				g.PageUnit = pgU;
			}

			return height;
		}
		//--------------------------------------------------------------------
		internal static string GetString(object val_pm, string format_pm)
		{
			// Null and DBNull give an empty string, and strings pass through unchanged. Other
			// values are formatted by DocHelper.FormatValue.
			if (val_pm != null && val_pm != DBNull.Value)
			{
				if (val_pm is string)
					return Convert.ToString(val_pm);

				return DocHelper.FormatValue(ref val_pm, ref format_pm);
			}
			else 
				return String.Empty;
		}
	}
}
