/*
 * Holds the text settings of a report text control and builds a StringFormat from them. All
 * instances share one static StringFormat cloned from GenericTypographic, and each read of
 * StringFormat rewrites its alignment and flags, so the returned object reflects only the latest
 * read.
 */
using System.Drawing;
using System.Drawing.Text;

namespace DataReports
{
    internal class TextData
	{
		internal Font Font;
		internal bool WordWrap;
		internal string OutputFormat;
		internal ContentAlignment TextAlign;
		internal bool RightToLeft;
		internal Angle Angle;

		private static StringFormat _stringFormat_pm;

		static TextData()
		{
			TextData._stringFormat_pm = (StringFormat)StringFormat.GenericTypographic.Clone();
		}

		internal TextData(Font font_pm, ContentAlignment textalign_pm, 
			bool wordwrap_pm, string outputformat_pm, bool rightToLeft_pm, Angle angle_pm)
		{
			this.Font = font_pm;
			this.TextAlign = textalign_pm;
			this.WordWrap = wordwrap_pm;
			this.OutputFormat = outputformat_pm;
			this.RightToLeft = rightToLeft_pm;
			this.Angle = angle_pm;
		}

		internal TextData(Font font_pm, ContentAlignment textalign_pm, 
			bool wordwrap_pm, bool rightToLeft_pm, Angle angle_pm)
		{
			this.Font = font_pm;
			this.TextAlign = textalign_pm;
			this.WordWrap = wordwrap_pm;
			this.RightToLeft = rightToLeft_pm;
			this.Angle = angle_pm;
		}

		internal StringFormat StringFormat
		{			
			get
			{
				obtaDexGraphics_zm.SetTextAlignment(this.TextAlign, this.Angle, ref TextData._stringFormat_pm);

				// Assigning FormatFlags replaces the earlier flags, so wrap mode is reset on every
				// read before right-to-left is added.
				if (this.WordWrap)
				{
					TextData._stringFormat_pm.FormatFlags = StringFormatFlags.LineLimit;
				}
				else
				{
					TextData._stringFormat_pm.FormatFlags = StringFormatFlags.NoWrap;
				}

				if (this.RightToLeft)
				{
					TextData._stringFormat_pm.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				return TextData._stringFormat_pm;
			}
		}


		/// <summary>
		/// Font is compared by reference while OutputFormat is compared by string content; the same
		/// instance is equal at once.
		/// </summary>
		internal static bool IsEqual(TextData obj1, TextData obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
		
			if (obj1.Font == obj2.Font && obj1.WordWrap == obj2.WordWrap
				&& obj1.OutputFormat == obj2.OutputFormat 
				&& obj1.TextAlign == obj2.TextAlign
					&& obj1.RightToLeft == obj2.RightToLeft
					&& obj1.Angle == obj2.Angle)
			{
				return true;
			}

			return false;
		}
	}
}
