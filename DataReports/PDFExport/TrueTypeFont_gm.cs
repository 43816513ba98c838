/*
 * Reads the TrueType tables the PDF writer needs and locates installed font files. Load_gm reads a
 * file, or for names only just its directory and head, name and OS/2 tables, and Parse_pm walks
 * the table directory to fill the style, metric, name, advance and cmap fields that GlyphId_gm,
 * GlyphWidth_gm and Scale_gm read. Find_gm builds a static family-and-style index once, under a
 * lock, by loading every font file of the usual font folders in names-only mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DataReports.PDFExport
{
	/// <summary>
	/// The tables of a TrueType (glyf) font file the PDF writer needs: names, metrics, the
	/// Unicode cmap and glyph advances. Also finds the file of an installed family.
	/// </summary>
	internal class TrueTypeFont_gm
	{
		internal byte[] Data_gm;
		internal string FamilyName_gm, PostScriptName_gm;
		internal bool Bold_gm, Italic_gm;
		internal int Weight_gm = 400, WidthClass_gm = 5, UnitsPerEm_gm, Ascent_gm, Descent_gm, CapHeight_gm;
		internal short[] BBox_gm = new short[4];
		internal float ItalicAngle_gm;
		ushort[] _advances_pm;
		Dictionary<int, int> _cmap_pm = new Dictionary<int, int>();
		Dictionary<string, int> _tables_pm = new Dictionary<string, int>();

		/// <summary>Reads the file; null when it is not a TrueType outline font.</summary>
		internal static TrueTypeFont_gm Load_gm(string path, bool namesOnly = false)
		{
			try
			{
				TrueTypeFont_gm f = new TrueTypeFont_gm();
				f.Data_gm = namesOnly ? ReadNameTables_pm(path) : File.ReadAllBytes(path);
				return f.Parse_pm(namesOnly) ? f : null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// For the family lookup only the directory and the head, name and OS/2 tables are read from
		/// disk; the rest of the file's bytes stay zero.
		/// </summary>
		static byte[] ReadNameTables_pm(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				byte[] data = new byte[fs.Length];
				fs.Read(data, 0, (int)Math.Min(12, fs.Length));
				int n = (data[4] << 8) | data[5];
				fs.Read(data, 12, Math.Min(16 * n, data.Length - 12));
				for (int i = 0; i < n; i++)
				{
					int r = 12 + 16 * i;
					string tag = Encoding.ASCII.GetString(data, r, 4);
					int off = (data[r + 8] << 24) | (data[r + 9] << 16) | (data[r + 10] << 8) | data[r + 11];
					int len = (data[r + 12] << 24) | (data[r + 13] << 16) | (data[r + 14] << 8) | data[r + 15];
					// Other tables are skipped and their bytes stay zero; in names-only mode
					// Parse_pm reads only these three.
					if ((tag == "head" || tag == "name" || tag == "OS/2") && off >= 0 && len > 0 && off + len <= data.Length)
					{
						fs.Position = off;
						fs.Read(data, off, len);
					}
				}
				return data;
			}
		}

		int U16(int o) { return (Data_gm[o] << 8) | Data_gm[o + 1]; }
		short S16(int o) { return (short)U16(o); }
		int S32(int o) { return (Data_gm[o] << 24) | (Data_gm[o + 1] << 16) | (Data_gm[o + 2] << 8) | Data_gm[o + 3]; }

		bool Parse_pm(bool namesOnly)
		{
			int n = U16(4);
			for (int i = 0; i < n; i++)
				_tables_pm[Encoding.ASCII.GetString(Data_gm, 12 + 16 * i, 4)] = S32(12 + 16 * i + 8);
			// Fonts with CFF outlines have no glyf table and are rejected.
			if (!_tables_pm.ContainsKey("glyf") || !_tables_pm.ContainsKey("cmap") || !_tables_pm.ContainsKey("hmtx"))
				return false;
			int head = _tables_pm["head"];
			UnitsPerEm_gm = U16(head + 18);
			for (int i = 0; i < 4; i++) BBox_gm[i] = S16(head + 36 + 2 * i);
			int macStyle = U16(head + 44);
			Bold_gm = (macStyle & 1) != 0;
			Italic_gm = (macStyle & 2) != 0;
			ReadNames_pm();
			int os2;
			if (_tables_pm.TryGetValue("OS/2", out os2))
			{
				Weight_gm = U16(os2 + 4);
				WidthClass_gm = U16(os2 + 6);
			}
			if (namesOnly)
				return true;
			int hhea = _tables_pm["hhea"];
			Ascent_gm = S16(hhea + 4);
			Descent_gm = S16(hhea + 6);
			CapHeight_gm = Ascent_gm;
			if (_tables_pm.TryGetValue("OS/2", out os2))
			{
				// GDI lays text out with the Windows metrics, so the PDF uses them too.
				Ascent_gm = U16(os2 + 74);
				// usWinDescent is stored positive, so it is negated to match hhea's downward sign.
				Descent_gm = -U16(os2 + 76);
				// sCapHeight exists only from OS/2 version 2; otherwise the ascent stands in.
				if (U16(os2) >= 2) CapHeight_gm = S16(os2 + 88);
			}
			int post;
			if (_tables_pm.TryGetValue("post", out post))
				ItalicAngle_gm = S32(post + 4) / 65536f;
			int hm = _tables_pm["hmtx"], nh = U16(hhea + 34);
			_advances_pm = new ushort[nh];
			for (int i = 0; i < nh; i++) _advances_pm[i] = (ushort)U16(hm + 4 * i);
			ReadCmap_pm();
			return true;
		}

		void ReadNames_pm()
		{
			int name = _tables_pm["name"], count = U16(name + 2), strings = name + U16(name + 4);
			string family = null, typo = null;
			for (int i = 0; i < count; i++)
			{
				int r = name + 6 + 12 * i, pid = U16(r), id = U16(r + 6), len = U16(r + 8), off = strings + U16(r + 10);
				// Only Windows (UTF-16BE) and Macintosh records are read; Mac strings are taken as
				// ASCII.
				if (pid != 3 && pid != 1) continue;
				string s = pid == 3 ? Encoding.BigEndianUnicode.GetString(Data_gm, off, len) : Encoding.ASCII.GetString(Data_gm, off, len);
				// A Windows record replaces any earlier one, while a Mac record is taken only when
				// nothing came before it.
				if (id == 1 && (family == null || pid == 3)) family = s;
				else if (id == 16 && (typo == null || pid == 3)) typo = s;
				else if (id == 6 && (PostScriptName_gm == null || pid == 3)) PostScriptName_gm = s;
			}
			// The typographic family (ID 16) wins over the family (ID 1); with neither the name is
			// empty.
			FamilyName_gm = typo ?? family ?? string.Empty;
			StringBuilder ps = new StringBuilder();
			foreach (char c in PostScriptName_gm ?? FamilyName_gm)
				if (c > 32 && c < 127 && "()<>[]{}/%#".IndexOf(c) < 0) ps.Append(c);
			PostScriptName_gm = ps.ToString();
		}

		void ReadCmap_pm()
		{
			int cmap = _tables_pm["cmap"], n = U16(cmap + 2), best = -1, bestFormat = 0;
			for (int i = 0; i < n; i++)
			{
				int pid = U16(cmap + 4 + 8 * i), eid = U16(cmap + 6 + 8 * i), sub = cmap + S32(cmap + 8 + 8 * i), format = U16(sub);
				// Windows subtables with encoding 0, 1 or 10 in format 4 or 12 qualify; format 12
				// beats format 4, and a later equal format replaces an earlier one.
				if (pid == 3 && (eid == 1 || eid == 10 || eid == 0) && (format == 4 || format == 12) && format >= bestFormat)
				{
					best = sub;
					bestFormat = format;
				}
			}
			if (best < 0) return;
			if (bestFormat == 12)
			{
				int groups = S32(best + 12);
				for (int g = 0; g < groups; g++)
				{
					int o = best + 16 + 12 * g, start = S32(o), end = S32(o + 4), gid = S32(o + 8);
					// Each group maps a run of codes to consecutive glyphs: start 0x1F600 at glyph
					// 900 maps 0x1F601 to 901; codes from 0x30000 on are dropped.
					for (int c = start; c <= end && c < 0x30000; c++) _cmap_pm[c] = gid + c - start;
				}
				return;
			}
			// Format 4 keeps four parallel arrays of segCount words; a 2-byte pad separates end
			// codes from start codes.
			int segs = U16(best + 6) / 2, ends = best + 14, starts = ends + 2 * segs + 2, deltas = starts + 2 * segs, ranges = deltas + 2 * segs;
			for (int s = 0; s < segs; s++)
			{
				int end = U16(ends + 2 * s), start = U16(starts + 2 * s), delta = S16(deltas + 2 * s), ro = U16(ranges + 2 * s);
				for (int c = start; c <= end && c != 0xFFFF; c++)
				{
					// With no range offset the glyph is code plus delta modulo 65536 (code 65,
					// delta -29 gives 36); otherwise the offset, counted from this segment's own
					// idRangeOffset word, points into the glyph array.
					int g = ro == 0 ? c + delta : U16(ranges + 2 * s + ro + 2 * (c - start));
					if (ro != 0 && g != 0) g += delta;
					if ((g & 0xFFFF) != 0) _cmap_pm[c] = g & 0xFFFF;
				}
			}
		}

		/// <summary>Symbol fonts map their codes at U+F000 + code.</summary>
		internal int GlyphId_gm(int c)
		{
			int g;
			// Codes without an entry give glyph 0; a code below 256 also tries U+F000 + code, e.g.
			// 0x41 at 0xF041.
			return _cmap_pm.TryGetValue(c, out g) || (c < 256 && _cmap_pm.TryGetValue(0xF000 + c, out g)) ? g : 0;
		}

		/// <summary>Advance of a glyph in 1/1000 em.</summary>
		internal int GlyphWidth_gm(int gid)
		{
			// Glyphs past the last hmtx record reuse its advance; 1229 units at 2048 per em gives
			// 1229000 / 2048 = 600 by integer division.
			return _advances_pm[Math.Min(gid, _advances_pm.Length - 1)] * 1000 / UnitsPerEm_gm;
		}

		internal int Scale_gm(int units)
		{
			return units * 1000 / UnitsPerEm_gm;
		}

		static Dictionary<string, string> _files_pm;
		/// <summary>
		/// Best score per key, so a later face with a lower score replaces the stored file.
		/// </summary>
		static Dictionary<string, int> _scores_pm = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The installed file of a family and style (case-insensitive family); null when none.</summary>
		internal static string Find_gm(string family, bool bold, bool italic)
		{
			lock (typeof(TrueTypeFont_gm))
			{
				if (_files_pm == null)
				{
					_files_pm = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string[] dirs = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
						Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts") };
					foreach (string d in dirs)
					{
						if (string.IsNullOrEmpty(d) || !Directory.Exists(d)) continue;
						foreach (string f in Directory.GetFiles(d, "*.*", SearchOption.AllDirectories))
						{
							string ext = Path.GetExtension(f).ToLowerInvariant();
							if (ext != ".ttf" && ext != ".otf") continue;
							TrueTypeFont_gm t = Load_gm(f, true);
							if (t == null) continue;
							string key = Key_pm(t.FamilyName_gm, t.Bold_gm, t.Italic_gm);
							// Of several faces in one style (Light, Book, Condensed ...) the normal width and the
							// weight nearest 400, or 700 for bold, win.
							string old;
							// A 300-weight regular face scores 100 and a 400-weight face of width
							// class 3 scores 2000, so the first wins.
							int score = Math.Abs(t.Weight_gm - (t.Bold_gm ? 700 : 400)) + 1000 * Math.Abs(t.WidthClass_gm - 5);
							if (!_files_pm.TryGetValue(key, out old) || score < _scores_pm[key])
							{
								_files_pm[key] = f;
								_scores_pm[key] = score;
							}
						}
					}
				}
				string file;
				// With no face of the requested style, the family's regular face is returned.
				if (_files_pm.TryGetValue(Key_pm(family, bold, italic), out file) || _files_pm.TryGetValue(Key_pm(family, false, false), out file))
					return file;
				return null;
			}
		}

		static string Key_pm(string family, bool bold, bool italic)
		{
			// Bold and italic add B and I: family "Serif" bold italic keys as "Serif|BI", regular
			// as "Serif|".
			return family + "|" + (bold ? "B" : "") + (italic ? "I" : "");
		}
	}
}
