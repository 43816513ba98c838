/*
 * Lays out pieces of styled text into lines that fit a given width, then writes those lines as PDF
 * text operators. Measure_gm must run first. It fills the builder's line list, merges adjacent
 * text of one style into a run and totals the height. Draw_gm and DrawPlainText_gm take that list
 * through LineList_gm, with a start index and a count, so a caller can draw only part of the
 * lines. Draw_gm places lines in report space through the page's InvertY and selects a font and
 * colour for each run. DrawPlainText_gm writes one plain string per line for a form field's
 * appearance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DataReports.PDFExport.Graphics
{
	/// <summary>A run of text on one line in one style, with its width in points.</summary>
	internal class TextRun_gm
	{
		internal string Text_gm;
		internal TextStyle Style_gm;
		/// <summary>
		/// Width in points of Text_gm in Style_gm, trailing spaces included; Measure_gm removes
		/// those spaces only from the line's width.
		/// </summary>
		internal float Width_gm;
	}

	/// <summary>One laid-out line: its runs, width, height and where it is aligned.</summary>
	internal class TextLine_gm
	{
		internal List<TextRun_gm> Runs_gm = new List<TextRun_gm>();
		/// <summary>
		/// Width_gm is the sum of run widths, less the last run's trailing spaces after measuring;
		/// Ascent_gm and Height_gm are the largest of any style on the line; BoxWidth_gm is the
		/// width the line was measured against.
		/// </summary>
		internal float Width_gm, Ascent_gm, Height_gm, BoxWidth_gm;
		internal TextAlignment Align_gm;

		internal float OffsetX_gm
		{
			get
			{
				float free = BoxWidth_gm - Width_gm;
				return Align_gm == TextAlignment.Center ? free / 2 : Align_gm == TextAlignment.Right ? free : 0;
			}
		}
	}

	internal class TextLineList_gm : List<TextLine_gm>
	{
		internal int Size_gm
		{
			get { return Count; }
		}
	}

	/// <summary>
	/// Breaks input text into lines that fit a width (at spaces, or inside a word longer than the
	/// line; \r\n and \n force a break) and draws them aligned in that width.
	/// </summary>
	internal class TextBuilder_gm
	{
		InputInfoList_gm _inputs_pm;
		TextAlignment _align_pm;
		bool _rtl_pm;
		TextLineList_gm _lines_pm = new TextLineList_gm();
		float _height_pm;

		/// <summary>The four floats are spacings the callers always pass as 0.</summary>
		internal TextBuilder_gm(InputInfoList_gm inputs, float a, float b, float c, float d, TextAlignment align, bool rtl)
		{
			_inputs_pm = inputs;
			_align_pm = align;
			_rtl_pm = rtl;
		}

		internal float MeasuredHeight_gm
		{
			get { return _height_pm; }
		}

		internal TextLineList_gm LineList_gm
		{
			get { return _lines_pm; }
		}

		internal void Measure_gm(float width, TextStyle style, bool unused = false, bool wordWrap = true)
		{
			_lines_pm.Clear();
			// The first line takes its ascent and height from the style argument, so these act as
			// a minimum even if no input uses that style; each line is listed as soon as it is
			// made, so an empty paragraph still adds height.
			TextLine_gm line = NewLine_pm(width, style);
			foreach (InputText_gm input in _inputs_pm)
			{
				// Tabs become single spaces, and each piece after a line break starts a new line
				// in that input's style.
				string[] paras = Helper_gm.SplitNewLine_gm(input.Text_gm.Replace('\t', ' '));
				for (int p = 0; p < paras.Length; p++)
				{
					if (p > 0)
						line = NewLine_pm(width, input.Style_gm);
					foreach (string word in Words_pm(paras[p]))
					{
						float w = input.Style_gm.Font_gm.GetTextWidth(word, input.Style_gm.Size_gm);
						// A word that would overflow a non-empty line moves to a new line, but a
						// word made only of spaces is dropped instead. Example: width 100, a line
						// already at 80 and a 30-point word give 110 > 100, so the word starts a
						// new line.
						if (wordWrap && line.Width_gm + w > width && line.Runs_gm.Count > 0)
						{
							if (word.Trim().Length == 0)
								continue;
							line = NewLine_pm(width, input.Style_gm);
						}
						string rest = word;
						// A word longer than a whole line is cut where it stops fitting.
						while (wordWrap && w > width && rest.Length > 1)
						{
							// n becomes the longest prefix that fits, but never less than one
							// character even when that character alone is too wide, so the loop
							// always advances. Example: width 50, ten-point characters,
							// "abcdefgh": n stops at 5, "abcde" is placed and "fgh" (30) goes on
							// the next line.
							int n = 1;
							while (n < rest.Length && input.Style_gm.Font_gm.GetTextWidth(rest.Substring(0, n + 1), input.Style_gm.Size_gm) <= width)
								n++;
							Append_pm(line, rest.Substring(0, n), input.Style_gm);
							rest = rest.Substring(n);
							line = NewLine_pm(width, input.Style_gm);
							w = input.Style_gm.Font_gm.GetTextWidth(rest, input.Style_gm.Size_gm);
						}
						Append_pm(line, rest, input.Style_gm);
					}
				}
			}
			_height_pm = 0;
			foreach (TextLine_gm l in _lines_pm)
			{
				// Trailing spaces do not count for alignment.
				if (l.Runs_gm.Count > 0)
				{
					TextRun_gm last = l.Runs_gm[l.Runs_gm.Count - 1];
					string t = last.Text_gm.TrimEnd(' ');
					// Only the line's Width_gm shrinks; the run keeps its spaces in Text_gm and in
					// its own Width_gm.
					l.Width_gm -= last.Width_gm - last.Style_gm.Font_gm.GetTextWidth(t, last.Style_gm.Size_gm);
				}
				_height_pm += l.Height_gm;
			}
		}

		static IEnumerable<string> Words_pm(string text)
		{
			int start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == ' ')
				{
					// Each word keeps its trailing space, so "a  b" yields "a ", " " and "b", and
					// the words joined give back the text.
					yield return text.Substring(start, i + 1 - start);
					start = i + 1;
				}
			}
			if (start < text.Length)
				yield return text.Substring(start);
		}

		TextLine_gm NewLine_pm(float width, TextStyle style)
		{
			TextLine_gm l = new TextLine_gm { BoxWidth_gm = width, Align_gm = _align_pm };
			l.Ascent_gm = style.Font_gm.GetAscent(style.Size_gm);
			l.Height_gm = style.LineHeight_gm;
			_lines_pm.Add(l);
			return l;
		}

		static void Append_pm(TextLine_gm line, string text, TextStyle style)
		{
			if (text.Length == 0)
				return;
			TextRun_gm last = line.Runs_gm.Count > 0 ? line.Runs_gm[line.Runs_gm.Count - 1] : null;
			float w = style.Font_gm.GetTextWidth(text, style.Size_gm);
			// Text in the same style instance (compared by reference) joins the last run, so a
			// line gets a new run only where the style changes.
			if (last != null && last.Style_gm == style)
			{
				last.Text_gm += text;
				last.Width_gm += w;
			}
			else
				line.Runs_gm.Add(new TextRun_gm { Text_gm = text, Style_gm = style, Width_gm = w });
			line.Width_gm += w;
			line.Ascent_gm = Math.Max(line.Ascent_gm, style.Font_gm.GetAscent(style.Size_gm));
			line.Height_gm = Math.Max(line.Height_gm, style.LineHeight_gm);
		}

		/// <summary>
		/// Draws lines start..start+count-1 in a box whose top-left is (x, yTop) in report space,
		/// inset by padX/padY, each line aligned in the width it was measured for.
		/// </summary>
		internal static void Draw_gm(ref PageInfo_gm info, ref ContentStream_gm cs, TextLineList_gm lines, int start, int count, float x, float yTop, float padX, float padY, bool rtl)
		{
			// y moves down in report space; each baseline sits one ascent below its line's top and
			// is then converted to PDF space.
			float y = yTop + padY;
			for (int i = start; i < start + count && i < lines.Count; i++)
			{
				TextLine_gm line = lines[i];
				float lx = x + padX + line.OffsetX_gm;
				float baseline = info.InvertY_gm(y + line.Ascent_gm);
				// For right-to-left text the runs go in reverse order, and each run's text is
				// shaped and then reordered; lx still advances by the width measured for the
				// unshaped text.
				foreach (TextRun_gm run in Ordered_pm(line, rtl))
				{
					string text = run.Text_gm;
					if (rtl)
					{
						text = GraphicsElement.DoArabicShaping_gm(ref text);
						text = GraphicsElement.SetRightToLeft_gm(ref text);
					}
					// SetFont_gm returns the font as registered on the page, and that font encodes
					// the text.
					PDFFont font = GraphicsElement.SetFont_gm(run.Style_gm.Font_gm, run.Style_gm.Size_gm, ref info, ref cs);
					GraphicsElement.SetBrush_gm(run.Style_gm.Color_gm, ref info, ref cs);
					GraphicsElement.PathText_gm(cs, lx, baseline, 0, font.ConvertToPDFText_gm(text));
					Decorate_pm(ref info, ref cs, font, run, lx, baseline);
					lx += run.Width_gm;
				}
				y += line.Height_gm;
			}
		}

		static IEnumerable<TextRun_gm> Ordered_pm(TextLine_gm line, bool rtl)
		{
			if (!rtl)
				return line.Runs_gm;
			List<TextRun_gm> r = new List<TextRun_gm>(line.Runs_gm);
			r.Reverse();
			return r;
		}

		/// <summary>Underline and strikeout lines, as thick as a twentieth of the size.</summary>
		static void Decorate_pm(ref PageInfo_gm info, ref ContentStream_gm cs, PDFFont font, TextRun_gm run, float x, float baseline)
		{
			System.Drawing.FontStyle fs = font.Style_gm;
			// w leaves out trailing spaces. Example at size 10: the lines are 0.5 thick, the
			// underline is 1.2 below the baseline and the strikeout 2.8 above it.
			float size = run.Style_gm.Size_gm, w = run.Style_gm.Font_gm.GetTextWidth(run.Text_gm.TrimEnd(' '), size);
			if ((fs & (System.Drawing.FontStyle.Underline | System.Drawing.FontStyle.Strikeout)) == 0 || w <= 0)
				return;
			GraphicsElement.SetPen_gm(size / 20f, run.Style_gm.Color_gm, Element.LineStyle.Solid, ref info, ref cs);
			if ((fs & System.Drawing.FontStyle.Underline) != 0)
			{
				GraphicsElement.MoveToPoint_gm(cs, x, baseline - size * 0.12f);
				GraphicsElement.LineTo_gm(cs, x + w, baseline - size * 0.12f);
				GraphicsElement.WritePath_gm(cs, GraphicsMode.stroke);
			}
			if ((fs & System.Drawing.FontStyle.Strikeout) != 0)
			{
				GraphicsElement.MoveToPoint_gm(cs, x, baseline + size * 0.28f);
				GraphicsElement.LineTo_gm(cs, x + w, baseline + size * 0.28f);
				GraphicsElement.WritePath_gm(cs, GraphicsMode.stroke);
			}
		}

		/// <summary>Form-field appearance text in the field's own space; the caller selected the font and colour.</summary>
		internal static void DrawPlainText_gm(ref ContentStream_gm cs, ref PDFFont font, float height, TextLineList_gm lines, int start, int count, float px, float py, bool rtl)
		{
			// y starts at the top of the field in its own bottom-up space and drops by each line's
			// height; the runs of a line are joined into one string, reordered for right-to-left
			// but not shaped.
			float y = height - py;
			for (int i = start; i < start + count && i < lines.Count; i++)
			{
				TextLine_gm line = lines[i];
				float lx = px + line.OffsetX_gm;
				StringBuilder sb = new StringBuilder();
				foreach (TextRun_gm run in Ordered_pm(line, rtl))
					sb.Append(run.Text_gm);
				string text = sb.ToString();
				if (rtl)
					text = GraphicsElement.SetRightToLeft_gm(ref text);
				cs.Write13_gm("BT");
				cs.Write13_gm(string.Format("{0} {1} Td", Converter_gm.ToString_gm(lx), Converter_gm.ToString_gm(y - line.Ascent_gm)));
				cs.Write13_gm(font.ConvertToPDFText_gm(text) + " Tj");
				cs.Write13_gm("ET");
				y -= line.Height_gm;
			}
		}
	}
}
