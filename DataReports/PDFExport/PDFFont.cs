/*
 * Chooses how a font is written to the PDF and makes the text and widths for it. The constructors
 * pick either a loaded TrueType file or a standard font; embedding together with a TrueType file
 * selects the Type0 route. During page writing, ConvertToPDFText_gm and RegisterText_gm gather the
 * glyphs used into _used_pm. Register_gm reserves the object numbers, and Write_gm later fills
 * them in, so glyphs must be gathered before Write_gm runs. Widths come from the TrueType tables
 * or from the standard metrics, in units of 1/1000 of the font size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// A font resource. Standard 14 fonts are written by name with WinAnsi codes. A TrueType font
	/// found on disk is embedded whole as a Type0/Identity-H font (glyph ids in the text, /W widths
	/// and a ToUnicode map for the glyphs used), or, not embedded, written as a WinAnsi TrueType
	/// font with its widths. A family with no file falls back to the nearest standard font.
	/// </summary>
	public class PDFFont : PdfObject
	{
		internal int DefaultFontType_gm;
		internal bool IsDisposed_gm;
		internal string FontName_gm;
		internal FontStyle Style_gm;
		StandardFonts _std_pm;
		TrueTypeFont_gm _ttf_pm;
		bool _embed_pm;
		/// <summary>
		/// Maps each glyph id to the first character seen with it. Because the dictionary is
		/// sorted, the /W array and the ToUnicode map list glyphs in ascending id order.
		/// </summary>
		SortedDictionary<int, char> _used_pm = new SortedDictionary<int, char>();
		static readonly Encoding _ansi_pm = Encoding.GetEncoding(1252);

		public PDFFont(StandardFonts font, FontStyle style)
		{
			_std_pm = font;
			Style_gm = style;
			FontName_gm = font.ToString();
		}

		public PDFFont(Font font, bool embed)
			: this(font.Name, TrueTypeFont_gm.Find_gm(font.Name, font.Bold, font.Italic), font.Style, embed)
		{
		}

		public PDFFont(string name, string fontFile, FontStyle style, bool embed)
		{
			FontName_gm = name;
			Style_gm = style;
			_embed_pm = embed;
			if (fontFile != null)
				_ttf_pm = TrueTypeFont_gm.Load_gm(fontFile);
			// If no file was given or it did not load, the font falls back to a standard font
			// picked from the family name.
			if (_ttf_pm == null)
				_std_pm = Nearest_pm(name);
		}

		static StandardFonts Nearest_pm(string name)
		{
			string n = (name ?? string.Empty).ToLowerInvariant();
			// && binds tighter than ||, so "serif" counts only without "sans": "Serif" maps to
			// Times while "Sans Serif" falls through to Helvetica.
			if (n.Contains("times") || n.Contains("serif") && !n.Contains("sans") || n.Contains("georgia") || n.Contains("garamond"))
				return StandardFonts.Times;
			if (n.Contains("courier") || n.Contains("mono") || n.Contains("consolas"))
				return StandardFonts.Courier;
			if (n.Contains("symbol"))
				return StandardFonts.Symbol;
			if (n.Contains("wingding") || n.Contains("dingbat"))
				return StandardFonts.ZapfDingbats;
			return StandardFonts.Helvetica;
		}

		bool Bold_pm => (Style_gm & FontStyle.Bold) != 0;
		bool Italic_pm => (Style_gm & FontStyle.Italic) != 0;
		bool Type0_pm => _ttf_pm != null && _embed_pm;

		public bool IsEmbedded
		{
			get { return Type0_pm; }
		}

		internal static bool IsEqual_gm(PDFFont a, PDFFont b)
		{
			// Two fonts match when they have the same name (ignoring case), style and embed flag,
			// and either both have a TrueType file or neither does.
			return a != null && b != null && string.Equals(a.FontName_gm, b.FontName_gm, StringComparison.OrdinalIgnoreCase)
				&& a.Style_gm == b.Style_gm && a._embed_pm == b._embed_pm && (a._ttf_pm == null) == (b._ttf_pm == null);
		}

		internal static bool IsEqual_gm(PDFFont a, Font f)
		{
			return a != null && f != null && string.Equals(a.FontName_gm, f.Name, StringComparison.OrdinalIgnoreCase) && a.Style_gm == f.Style;
		}

		internal override void SetNameRef_gm(int index)
		{
			NameRef_gm = "F" + index.ToString(Helper_gm.InvariantCulture);
		}

		internal override void Register_gm(DocumentBase doc)
		{
			CheckDocument_gm(doc);
			if (objIndex_gm > 0)
				return;
			// Type0 needs four more numbers and a simple TrueType font one. Write_gm refers to
			// them as n+1 onward, which assumes they are numbered right after n.
			objIndex_gm = doc_gm.RegisterNewObject_gm();
			// Type0: descendant, descriptor, font file, ToUnicode; simple TrueType: descriptor.
			if (_ttf_pm != null)
				doc_gm.RegisterNewObjects_gm(Type0_pm ? 4 : 1);
		}

		/// <summary>Records the glyphs a text uses, for the /W array and the ToUnicode map.</summary>
		internal void RegisterText_gm(string text)
		{
			if (!Type0_pm || text == null)
				return;
			foreach (char c in text)
			{
				int g = _ttf_pm.GlyphId_gm(c);
				// Characters that share a glyph keep the first one recorded.
				if (!_used_pm.ContainsKey(g))
					_used_pm[g] = c;
			}
		}

		/// <summary>The text as a PDF string operand for this font: (WinAnsi) or &lt;glyph ids&gt;.</summary>
		internal string ConvertToPDFText_gm(string text)
		{
			text = text ?? string.Empty;
			if (Type0_pm)
			{
				RegisterText_gm(text);
				StringBuilder sb = new StringBuilder("<");
				foreach (char c in text)
					sb.Append(_ttf_pm.GlyphId_gm(c).ToString("X4"));
				return sb.Append('>').ToString();
			}
			StringBuilder s = new StringBuilder("(");
			foreach (byte b in Bytes_pm(text))
			{
				// Parentheses and backslashes are escaped. Bytes outside the printable ASCII range
				// become three-digit octal escapes; for example 233 becomes \351 and 10 becomes
				// \012.
				if (b == '(' || b == ')' || b == '\\') s.Append('\\').Append((char)b);
				else if (b < 32 || b > 126) s.Append('\\').Append(Convert.ToString(b, 8).PadLeft(3, '0'));
				else s.Append((char)b);
			}
			return s.Append(')').ToString();
		}

		byte[] Bytes_pm(string text)
		{
			if (_ttf_pm == null && (_std_pm == StandardFonts.Symbol || _std_pm == StandardFonts.ZapfDingbats))
			{
				byte[] b = new byte[text.Length];
				// The symbol fonts take the low byte of each character as the code, without going
				// through WinAnsi.
				for (int i = 0; i < text.Length; i++) b[i] = (byte)text[i];
				return b;
			}
			return _ansi_pm.GetBytes(text);
		}

		public float GetTextWidth(string text, float size)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			int w = 0;
			if (Type0_pm)
			{
				foreach (char c in text) w += _ttf_pm.GlyphWidth_gm(_ttf_pm.GlyphId_gm(c));
			}
			else
			{
				foreach (byte b in Bytes_pm(text)) w += CodeWidth_pm(b);
			}
			// Widths are in 1000ths of an em. For example, two glyphs 500 wide at size 12 give
			// 1000 × 12 / 1000 = 12 points.
			return w * size / 1000f;
		}

		int CodeWidth_pm(int code)
		{
			if (_ttf_pm != null)
				return _ttf_pm.GlyphWidth_gm(_ttf_pm.GlyphId_gm(_ansi_pm.GetChars(new byte[] { (byte)code })[0]));
			return StandardFontMetrics_gm.Width_gm(StandardFontMetrics_gm.Table_gm(_std_pm, Bold_pm, Italic_pm), code);
		}

		public float GetAscent(float size)
		{
			if (_ttf_pm != null) return _ttf_pm.Scale_gm(_ttf_pm.Ascent_gm) * size / 1000f;
			// Standard fonts use fixed ascent values, and every standard font other than Times and
			// Courier takes 905. For example Times at 10 points gives 8.91.
			return (_std_pm == StandardFonts.Times ? 891 : _std_pm == StandardFonts.Courier ? 833 : 905) * size / 1000f;
		}

		/// <summary>Negative: the distance below the baseline.</summary>
		public float GetDescent(float size)
		{
			if (_ttf_pm != null) return _ttf_pm.Scale_gm(_ttf_pm.Descent_gm) * size / 1000f;
			return -(_std_pm == StandardFonts.Times ? 216 : _std_pm == StandardFonts.Courier ? 300 : 212) * size / 1000f;
		}

		string BaseFont_pm()
		{
			if (_ttf_pm != null)
				return _ttf_pm.PostScriptName_gm;
			switch (_std_pm)
			{
				case StandardFonts.Symbol: return "Symbol";
				case StandardFonts.ZapfDingbats: return "ZapfDingbats";
				// Times uses Roman and Italic in its names. The other standard families use their
				// enum name with -Bold and/or Oblique, so a bold italic Helvetica becomes
				// Helvetica-BoldOblique.
				case StandardFonts.Times: return Bold_pm ? (Italic_pm ? "Times-BoldItalic" : "Times-Bold") : (Italic_pm ? "Times-Italic" : "Times-Roman");
			}
			string name = _std_pm.ToString();
			if (Bold_pm || Italic_pm)
				name += "-" + (Bold_pm ? "Bold" : "") + (Italic_pm ? "Oblique" : "");
			return name;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			int n = objIndex_gm;
			Begin_pm(bs, n);
			if (_ttf_pm == null)
			{
				bs.Write_gm("<</Type /Font /Subtype /Type1 /BaseFont /" + BaseFont_pm());
				if (_std_pm != StandardFonts.Symbol && _std_pm != StandardFonts.ZapfDingbats)
					bs.Write_gm(" /Encoding /WinAnsiEncoding");
				bs.Write13_gm(">>");
				End_pm(bs);
				return;
			}
			if (!Type0_pm)
			{
				StringBuilder w = new StringBuilder();
				// Lists 224 widths, one for each code from 32 to 255, with a line break after
				// every sixteenth code (c % 16 == 15).
				for (int c = 32; c <= 255; c++) w.Append(CodeWidth_pm(c)).Append(c % 16 == 15 ? "\r" : " ");
				bs.Write13_gm(string.Format("<</Type /Font /Subtype /TrueType /BaseFont /{0} /FirstChar 32 /LastChar 255 /Encoding /WinAnsiEncoding /FontDescriptor {1} 0 R", BaseFont_pm(), n + 1));
				bs.Write13_gm("/Widths [" + w + "]>>");
				End_pm(bs);
				WriteDescriptor_pm(bs, n + 1, 0);
				return;
			}
			// Object layout for Type0: n is the font, n+1 the CID font, n+2 the descriptor, n+3
			// the embedded file and n+4 the ToUnicode CMap.
			bs.Write13_gm(string.Format("<</Type /Font /Subtype /Type0 /BaseFont /{0} /Encoding /Identity-H /DescendantFonts [{1} 0 R] /ToUnicode {2} 0 R>>", BaseFont_pm(), n + 1, n + 4));
			End_pm(bs);
			Begin_pm(bs, n + 1);
			StringBuilder ws = new StringBuilder();
			// Each used glyph gets its own entry, "gid [width]". Glyphs not listed fall back to
			// /DW 1000.
			foreach (int g in _used_pm.Keys) ws.Append(g).Append(" [").Append(_ttf_pm.GlyphWidth_gm(g)).Append("]\r");
			bs.Write13_gm(string.Format("<</Type /Font /Subtype /CIDFontType2 /BaseFont /{0} /CIDSystemInfo <</Registry (Adobe) /Ordering (Identity) /Supplement 0>> /FontDescriptor {1} 0 R /CIDToGIDMap /Identity /DW 1000", BaseFont_pm(), n + 2));
			bs.Write13_gm("/W [" + ws + "]>>");
			End_pm(bs);
			WriteDescriptor_pm(bs, n + 2, n + 3);
			ContentStream_gm file = new ContentStream_gm(_ttf_pm.Data_gm, false);
			if (doc_gm.Compress) file.Compress_gm();
			// /Length1 is the size of the raw font file, even when the stream is compressed.
			WriteStream_pm(bs, n + 3, file, "/Length1 " + _ttf_pm.Data_gm.Length);
			StringBuilder cmap = new StringBuilder();
			cmap.Append("/CIDInit /ProcSet findresource begin 12 dict begin begincmap\n/CIDSystemInfo <</Registry (Adobe) /Ordering (UCS) /Supplement 0>> def\n/CMapName /Adobe-Identity-UCS def /CMapType 2 def\n1 begincodespacerange <0000> <FFFF> endcodespacerange\n");
			List<int> gids = new List<int>(_used_pm.Keys);
			// Entries are written in blocks of at most 100 per beginbfchar section; for example
			// 250 glyphs give blocks of 100, 100 and 50.
			for (int i = 0; i < gids.Count; i += 100)
			{
				int cnt = Math.Min(100, gids.Count - i);
				cmap.Append(cnt).Append(" beginbfchar\n");
				for (int j = i; j < i + cnt; j++)
					cmap.AppendFormat("<{0:X4}> <{1:X4}>\n", gids[j], (int)_used_pm[gids[j]]);
				cmap.Append("endbfchar\n");
			}
			cmap.Append("endcmap CMapName currentdict /CMap defineresource pop end end\n");
			ContentStream_gm cm = new ContentStream_gm(Encoding.ASCII.GetBytes(cmap.ToString()), false);
			if (doc_gm.Compress) cm.Compress_gm();
			WriteStream_pm(bs, n + 4, cm, null);
		}

		void Begin_pm(BufferStream_gm bs, int n)
		{
			doc_gm.SetXRefByteOffset_gm(n, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", n));
		}

		static void End_pm(BufferStream_gm bs)
		{
			bs.Write13_gm("endobj");
		}

		void WriteDescriptor_pm(BufferStream_gm bs, int n, int file)
		{
			Begin_pm(bs, n);
			TrueTypeFont_gm t = _ttf_pm;
			// Flags 4 marks the embedded Type0 font as symbolic and 32 marks the WinAnsi one as
			// nonsymbolic. StemV is 120 for bold and 80 otherwise, and /FontFile2 is added only
			// when a file object number is passed.
			bs.Write13_gm(string.Format("<</Type /FontDescriptor /FontName /{0} /Flags {1} /FontBBox [{2} {3} {4} {5}] /ItalicAngle {6} /Ascent {7} /Descent {8} /CapHeight {9} /StemV {10}{11}>>",
				BaseFont_pm(), Type0_pm ? 4 : 32, t.Scale_gm(t.BBox_gm[0]), t.Scale_gm(t.BBox_gm[1]), t.Scale_gm(t.BBox_gm[2]), t.Scale_gm(t.BBox_gm[3]),
				Converter_gm.ToString_gm(t.ItalicAngle_gm), t.Scale_gm(t.Ascent_gm), t.Scale_gm(t.Descent_gm), t.Scale_gm(t.CapHeight_gm), Bold_pm ? 120 : 80,
				file > 0 ? string.Format(" /FontFile2 {0} 0 R", file) : ""));
			End_pm(bs);
		}

		void WriteStream_pm(BufferStream_gm bs, int n, ContentStream_gm data, string extra)
		{
			Begin_pm(bs, n);
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			// When the document is encrypted, /Length is the size after encryption rather than the
			// plain stream size.
			int len = enc != null ? enc.GetCliperDataSize_gm((int)data.Size_gm) : (int)data.Size_gm;
			bs.Write13_gm(string.Format("<</Length {0}{1}{2}>>", len, data.Compressed ? " /Filter /FlateDecode" : "", extra != null ? " " + extra : ""));
			data.WriteStream_gm(bs, n, enc);
			End_pm(bs);
		}

		/// <summary>After an export: the object number is released and the shared defaults are rebuilt next time.</summary>
		public override void Dispose()
		{
			base.Dispose();
			IsDisposed_gm = true;
			// Clearing the used glyphs means a later export gathers them again from scratch.
			_used_pm.Clear();
		}
	}
}
