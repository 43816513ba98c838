/*
 * Gives glyph widths for the PDF standard fonts without any font file. Table_gm maps a font and
 * style to a table index, and Width_gm turns that index and a character code into a width. Each
 * table string is decoded into a short array on first use and kept in _widths_pm, so later lookups
 * are plain array reads.
 */
namespace DataReports.PDFExport
{
	/// <summary>
	/// Glyph widths (1/1000 em) of the standard 14 fonts for WinAnsi codes 32..255, two base-36
	/// digits per code. Oblique styles share the upright widths; Courier is 600 throughout.
	/// </summary>
	internal static class StandardFontMetrics_gm
	{
		static readonly string[] _tables_pm = {
			"7q7q9vfgfgopij5b9999atg87q997q7qfgfgfgfgfgfgfgfgfgfg7q7qg8g8g8fgs7ijijk2k2ijgzlmk27qdwijfgn5k2lmijlmk2ijgzk2ijq8ijijgz7q7q7qd1fg99fgfgdwfgfg7qfgfg6666dw66n5fgfgfgfg99dw7qfgdwk2dwdwdw9a789ag8a5fga566fg99rsfgfg99rsij99rsa5gza5a5666699999qfgrs99rsdw99q8a5dwij7q99fgfgfgfg78fg99khaafgg899khfcb4f9999999g0ex7q9999a5fgn6n6n6gzijijijijijijrsk2ijijijij7q7q7q7qk2k2lmlmlmlmlmg8lmk2k2k2k2ijijgzfgfgfgfgfgfgopdwfgfgfgfg7q7q7q7qfgfgfgfgfgfgfgf9gzfgfgfgfgdwfgdw",
			"7q99d6fgfgopk26m9999atg87q997q7qfgfgfgfgfgfgfgfgfgfg9999g8g8g8gzr3k2k2k2k2ijgzlmk27qfgk2gzn5k2lmijlmk2ijgzk2ijq8ijijgz997q99g8fg99fggzfggzfg99gzgz7q7qfg7qopgzgzgzgzatfg99gzfglmfgfgdwat7satg8a5fga57qfgdwrsfgfg99rsij99rsa5gza5a57q7qdwdw9qfgrs99rsfg99q8a5dwij7q99fgfgfgfg7sfg99khaafgg899khfcb4f9999999g0fg7q9999a5fgn6n6n6gzk2k2k2k2k2k2rsk2ijijijij7q7q7q7qk2k2lmlmlmlmlmg8lmk2k2k2k2ijijgzfgfgfgfgfgfgopfgfgfgfgfg7q7q7q7qgzgzgzgzgzgzgzf9gzgzgzgzgzfggzfg",
			"6y99bcdwdwn5lm509999dwfo6y996y7qdwdwdwdwdwdwdwdwdwdw7q7qfofofoccplk2ijijk2gzfgk2k299atk2gzopk2k2fgk2ijfggzk2k2q8k2k2gz997q99d1dw99ccdwccdwcc99dwdw7q7qdw7qlmdwdwdwdw99at7qdwdwk2dwdwccdc5kdcf1a5dwa599dwccrsdwdw99rsfg99opa5gza5a59999cccc9qdwrs99r8at99k2a5cck26y99dwdwdwdw5kdw99l47odwfo99l4dwb4f98c8c99g0cl6y998c8mdwkukukucck2k2k2k2k2k2opijgzgzgzgz99999999k2k2k2k2k2k2k2fok2k2k2k2k2k2fgdwccccccccccccijcccccccccc7q7q7q7qdwdwdwdwdwdwdwf9dwdwdwdwdwdwdwdw",
			"6y99ffdwdwrsn57q9999dwfu6y996y7qdwdwdwdwdwdwdwdwdwdw9999fufufudwpuk2ijk2k2ijgzlmlmatdwlmijq8k2lmgzlmk2fgijk2k2rsk2k2ij997q99g5dw99dwfgccfgcc99dwfg7q99fg7qn5fgdwfgfgccat99fgdwk2dwdwccay64ayega5dwa599dwdwrsdwdw99rsfg99rsa5ija5a59999dwdw9qdwrs99rsat99k2a5cck26y99dwdwdwdw64dw99kr8cdwfu99krdwb4f98c8c99g0f06y998c96dwkukukudwk2k2k2k2k2k2rsk2ijijijijatatatatk2k2lmlmlmlmlmfulmk2k2k2k2k2gzfgdwdwdwdwdwdwk2cccccccccc7q7q7q7qdwfgdwdwdwdwdwf9dwfgfgfgfgdwfgdw",
			"6y99bodwdwn5lm5y9999dwir6y996y7qdwdwdwdwdwdwdwdwdwdw9999iririrdwpkgzgzijk2gzgzk2k299ccijfgn5ijk2gzk2gzdwfgk2gzn5gzfgfgat7qatbqdw99dwdwccdwcc7qdwdw7q7qcc7qk2dwdwdwdwatat7qdwccijccccatb47nb4f1a5dwa599dwfgopdwdw99rsdw99q8a5fga5a59999fgfg9qdwop99r8at99ija5atfg6yatdwdwdwdw7ndw99l47odwir99l4dwb4f98c8c99g0ej6y998c8mdwkukukudwgzgzgzgzgzgzopijgzgzgzgz99999999k2ijk2k2k2k2k2irk2k2k2k2k2fggzdwdwdwdwdwdwdwijcccccccccc7q7q7q7qdwdwdwdwdwdwdwf9dwdwdwdwdwccdwcc",
			"6yatffdwdwn5lm7q9999dwfu6y996y7qdwdwdwdwdwdwdwdwdwdw9999fufufudwn4ijijijk2ijijk2lmatdwijgzopk2k2gzk2ijfggzk2ijopijgzgz997q99fudw99dwdwccdwcc99dwfg7q7qdw7qlmfgdwdwdwatat7qfgccijdwccat9o649ofua5dwa599dwdwrsdwdw99rsfg99q8a5gza5a59999dwdw9qdwrs99rsat99k2a5atgz6yatdwdwdwdw64dw99kr7edwgu99krdwb4f98c8c99g0dw6y998c8cdwkukukudwijijijijijijq8ijijijijijatatatatk2k2k2k2k2k2k2fuk2k2k2k2k2gzgzdwdwdwdwdwdwdwk2cccccccccc7q7q7q7qdwfgdwdwdwdwdwf9dwfgfgfgfgccdwcc",
		};

		/// <summary>
		/// Decoded tables, one slot per string in _tables_pm; a slot stays null until Width_gm
		/// first needs it.
		/// </summary>
		static readonly short[][] _widths_pm = new short[6][];

		/// <summary>Index into the tables: Helvetica 0/1, Times 2..5 (regular, bold, italic, bold italic); -1 for Courier, -2 for Symbol and ZapfDingbats.</summary>
		internal static int Table_gm(StandardFonts font, bool bold, bool italic)
		{
			// Helvetica ignores italic, since the oblique style shares the upright widths.
			if (font == StandardFonts.Helvetica) return bold ? 1 : 0;
			// Bold adds 1 and italic 2: bold italic Times is 2 + 1 + 2 = 5.
			if (font == StandardFonts.Times) return 2 + (bold ? 1 : 0) + (italic ? 2 : 0);
			// Any font other than Helvetica, Times or Courier lands on -2.
			return font == StandardFonts.Courier ? -1 : -2;
		}

		/// <summary>Width of a WinAnsi code in 1/1000 em.</summary>
		internal static int Width_gm(int table, int code)
		{
			// Negative indexes have no table: Courier is 600 for every code, the -2 fonts a flat
			// 800.
			if (table < 0)
				return table == -1 ? 600 : 800;
			// Codes outside 32..255 have no entry and measure 0.
			if (code < 32 || code > 255)
				return 0;
			short[] w = _widths_pm[table];
			if (w == null)
			{
				string s = _tables_pm[table];
				// 224 entries cover codes 32 through 255, two characters of the string each.
				w = new short[224];
				for (int i = 0; i < 224; i++)
					w[i] = (short)(Digit_pm(s[2 * i]) * 36 + Digit_pm(s[2 * i + 1]));
				_widths_pm[table] = w;
			}
			// Code 32 is entry 0, so code 255 is entry 223.
			return w[code - 32];
		}

		static int Digit_pm(char c)
		{
			// Digits '0'..'9' count 0..9 and lowercase 'a'..'z' count 10..35; only those
			// characters give values in that range.
			return c <= '9' ? c - '0' : c - 'a' + 10;
		}
	}
}
