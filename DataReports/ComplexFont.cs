/*
 * Reads font metrics straight from an installed TrueType/OpenType file. The constructor finds a
 * file through a lazily built, process-wide index that maps each family name to its (style, path)
 * pairs. It then loads the whole file and records where the head, hhea, hmtx and a Unicode format
 * 4 cmap subtable lie. GetTextWidth, GetAscent and GetDescent scale font units to points by size /
 * unitsPerEm. Every field is read big-endian. Callers must check IsError first, because the
 * measuring methods read the loaded tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace DataReports
{
    /// <summary>
    /// Metrics of a TrueType/OpenType font read from its file (head, hhea, hmtx, cmap format 4):
    /// advance widths of characters and the ascent/descent, in points for a given size. The file
    /// is found by the font's family name and style among the installed fonts; IsError is true
    /// when no file or no usable table was found.
    /// </summary>
    internal class ComplexFont
    {
        /// <summary>
        /// Maps a lower-cased family name to its files, each tagged with the style parsed from its
        /// subfamily name; it is built once, on first use, under _lock_pm.
        /// </summary>
        private static Dictionary<string, List<KeyValuePair<FontStyle, string>>> _fontFiles_pm;
        private static readonly object _lock_pm = new object();

        /// <summary>
        /// It starts true, so every early return in the constructor or in Load_pm leaves the font
        /// marked unusable.
        /// </summary>
        private bool _isError_pm = true;
        private byte[] _data_pm;
        private float _unitsPerEm_pm;
        /// <summary>
        /// The hhea ascender and descender are cast to short to keep their sign, so GetDescent
        /// returns the descender's stored sign, which is conventionally negative.
        /// </summary>
        private short _ascent_pm;
        private short _descent_pm;
        private int _hmtx_pm;
        /// <summary>
        /// numberOfHMetrics: the count of 4-byte records in hmtx; glyph ids past the last record
        /// reuse its advance.
        /// </summary>
        private int _numHMetrics_pm;
        /// <summary>
        /// Stays -1 until a usable format 4 subtable is found.
        /// </summary>
        private int _cmap_pm = -1;

        internal ComplexFont(Font font)
        {
            try
            {
                // Only Bold and Italic are kept, because the index records just those two; an
                // Underline bit would otherwise never match any key.
                string file_pm = FindFile_pm(font.Name, font.Style & (FontStyle.Bold | FontStyle.Italic));
                if (file_pm != null)
                    Load_pm(File.ReadAllBytes(file_pm));
            }
            catch (Exception)
            {
                // Any failure while finding, reading or parsing the file, such as an offset past
                // the end of the data, leaves the font in error.
                _isError_pm = true;
            }
        }

        internal bool IsError
        {
            get { return _isError_pm; }
        }

        internal float GetTextWidth(string text, float sizePt)
        {
            int total_pm = 0;
            foreach (char c in text)
            {
                int glyph_pm = GetGlyph_pm(c);
                // Each hmtx record starts with its advance. For example, at 1000 units/em and 12
                // pt, advances 600 and 700 give 1300 * 12 / 1000 = 15.6 pt.
                int idx_pm = Math.Min(glyph_pm, _numHMetrics_pm - 1);
                total_pm += U16_pm(_data_pm, _hmtx_pm + idx_pm * 4);
            }
            return total_pm * sizePt / _unitsPerEm_pm;
        }

        internal float GetAscent(float sizePt)
        {
            return _ascent_pm * sizePt / _unitsPerEm_pm;
        }

        internal float GetDescent(float sizePt)
        {
            return _descent_pm * sizePt / _unitsPerEm_pm;
        }

        private static int U16_pm(byte[] d, int o) { return (d[o] << 8) | d[o + 1]; }

        /// <summary>
        /// A value with its top bit set comes out negative as an int.
        /// </summary>
        private static int U32_pm(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

        /// <summary>Offset of a table, or -1.</summary>
        private static int Table_pm(byte[] d, string tag_pm)
        {
            // numTables sits at offset 4; the directory starts at byte 12 with 16-byte records
            // (tag, checksum, offset, length), so the offset is at rec + 8.
            int count_pm = U16_pm(d, 4);
            for (int i = 0; i < count_pm; i++)
            {
                int rec_pm = 12 + i * 16;
                if (Encoding.ASCII.GetString(d, rec_pm, 4) == tag_pm)
                    return U32_pm(d, rec_pm + 8);
            }
            return -1;
        }

        private void Load_pm(byte[] d)
        {
            int head_pm = Table_pm(d, "head"), hhea_pm = Table_pm(d, "hhea"), cmap_pm = Table_pm(d, "cmap");
            _hmtx_pm = Table_pm(d, "hmtx");
            // When any table is missing, _data_pm stays unset and the font stays in error.
            if (head_pm < 0 || hhea_pm < 0 || cmap_pm < 0 || _hmtx_pm < 0)
                return;
            _data_pm = d;
            // unitsPerEm is at head + 18; ascender, descender and numberOfHMetrics are at hhea +
            // 4, + 6 and + 34.
            _unitsPerEm_pm = U16_pm(d, head_pm + 18);
            _ascent_pm = (short)U16_pm(d, hhea_pm + 4);
            _descent_pm = (short)U16_pm(d, hhea_pm + 6);
            _numHMetrics_pm = U16_pm(d, hhea_pm + 34);
            // Each 8-byte cmap encoding record holds a platform, an encoding and a 32-bit offset
            // relative to the start of cmap.
            int subtables_pm = U16_pm(d, cmap_pm + 2);
            for (int i = 0; i < subtables_pm; i++)
            {
                int platform_pm = U16_pm(d, cmap_pm + 4 + i * 8), encoding_pm = U16_pm(d, cmap_pm + 6 + i * 8);
                int sub_pm = cmap_pm + U32_pm(d, cmap_pm + 8 + i * 8);
                // Accepts a format 4 subtable for Unicode (platform 0) or Windows Unicode BMP
                // (platform 3, encoding 1); when several match, the last one listed wins.
                if (U16_pm(d, sub_pm) == 4 && (platform_pm == 0 || (platform_pm == 3 && encoding_pm == 1)))
                    _cmap_pm = sub_pm;
            }
            // A unitsPerEm of zero would divide by zero, and zero metrics would index hmtx at -1.
            _isError_pm = _cmap_pm < 0 || _unitsPerEm_pm <= 0 || _numHMetrics_pm <= 0;
        }

        /// <summary>Glyph index of a character from the cmap format 4 segments (0 when missing).</summary>
        private int GetGlyph_pm(char c)
        {
            byte[] d = _data_pm;
            // segCountX2 gives the loop a 2-byte step per segment. The endCode array starts at +14
            // and is followed by a 2-byte pad, then the startCode, idDelta and idRangeOffset
            // arrays, each segX2 bytes long.
            int segX2_pm = U16_pm(d, _cmap_pm + 6);
            int ends_pm = _cmap_pm + 14, starts_pm = ends_pm + segX2_pm + 2;
            int deltas_pm = starts_pm + segX2_pm, ranges_pm = deltas_pm + segX2_pm;
            for (int s = 0; s < segX2_pm; s += 2)
            {
                // Segments are sorted by end code, so the first segment ending at or after c is
                // the only candidate; if it starts above c, the character is unmapped.
                if (U16_pm(d, ends_pm + s) < c)
                    continue;
                int start_pm = U16_pm(d, starts_pm + s);
                if (start_pm > c)
                    return 0;
                int delta_pm = U16_pm(d, deltas_pm + s), range_pm = U16_pm(d, ranges_pm + s);
                if (range_pm == 0)
                    return (c + delta_pm) & 0xFFFF;
                // A nonzero idRangeOffset is a byte offset from its own slot into glyphIdArray; a
                // nonzero glyph found there still has idDelta added.
                int glyph_pm = U16_pm(d, ranges_pm + s + range_pm + 2 * (c - start_pm));
                return glyph_pm == 0 ? 0 : (glyph_pm + delta_pm) & 0xFFFF;
            }
            return 0;
        }

        /// <summary>
        /// The file of a family in a style: the exact style first, then the family's regular
        /// file, then any file of it.
        /// </summary>
        private static string FindFile_pm(string family_pm, FontStyle style_pm)
        {
            // The lock only guards the build of the index; later lookups read the finished
            // dictionary.
            lock (_lock_pm)
            {
                if (_fontFiles_pm == null)
                    _fontFiles_pm = IndexFonts_pm();
            }
            List<KeyValuePair<FontStyle, string>> files_pm;
            if (!_fontFiles_pm.TryGetValue(family_pm.ToLowerInvariant(), out files_pm))
                return null;
            // The first pass wants the exact style, the second Regular. For example, a request for
            // Bold Italic when only Bold and Regular files exist returns the Regular file.
            foreach (FontStyle want_pm in new[] { style_pm, FontStyle.Regular })
                foreach (KeyValuePair<FontStyle, string> each_pm in files_pm)
                    if (each_pm.Key == want_pm)
                        return each_pm.Value;
            // A family's list is created with its first entry, so index 0 always exists.
            return files_pm[0].Value;
        }

        private static Dictionary<string, List<KeyValuePair<FontStyle, string>>> IndexFonts_pm()
        {
            var index_pm = new Dictionary<string, List<KeyValuePair<FontStyle, string>>>();
            // When HOME is unset, Path.Combine yields relative paths, which are resolved against
            // the current directory.
            string home_pm = Environment.GetEnvironmentVariable("HOME") ?? "";
            string[] dirs_pm = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts",
                "/usr/local/share/fonts", Path.Combine(home_pm, ".fonts"), Path.Combine(home_pm, ".local/share/fonts") };
            foreach (string dir_pm in dirs_pm)
            {
                if (string.IsNullOrEmpty(dir_pm) || !Directory.Exists(dir_pm))
                    continue;
                // The search is recursive and takes only .ttf and .otf files; enumeration order
                // decides the fallback in FindFile_pm.
                foreach (string file_pm in Directory.GetFiles(dir_pm, "*.*", SearchOption.AllDirectories))
                {
                    string ext_pm = Path.GetExtension(file_pm).ToLowerInvariant();
                    if (ext_pm != ".ttf" && ext_pm != ".otf")
                        continue;
                    // A file that cannot be read or parsed is skipped without stopping the scan.
                    try
                    {
                        string family_pm, sub_pm;
                        ReadNames_pm(file_pm, out family_pm, out sub_pm);
                        if (family_pm == null)
                            continue;
                        FontStyle style_pm = FontStyle.Regular;
                        // Any subfamily containing "Bold", such as SemiBold, counts as Bold;
                        // "Italic" or "Oblique" sets Italic.
                        if (sub_pm != null && sub_pm.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0)
                            style_pm |= FontStyle.Bold;
                        if (sub_pm != null && (sub_pm.IndexOf("Italic", StringComparison.OrdinalIgnoreCase) >= 0
                            || sub_pm.IndexOf("Oblique", StringComparison.OrdinalIgnoreCase) >= 0))
                            style_pm |= FontStyle.Italic;
                        List<KeyValuePair<FontStyle, string>> files_pm;
                        if (!index_pm.TryGetValue(family_pm.ToLowerInvariant(), out files_pm))
                            index_pm.Add(family_pm.ToLowerInvariant(), files_pm = new List<KeyValuePair<FontStyle, string>>());
                        files_pm.Add(new KeyValuePair<FontStyle, string>(style_pm, file_pm));
                    }
                    catch (Exception) { }
                }
            }
            return index_pm;
        }

        /// <summary>Family (name id 1) and subfamily (name id 2) from the file's name table.</summary>
        private static void ReadNames_pm(string file_pm, out string family_pm, out string sub_pm)
        {
            family_pm = sub_pm = null;
            using (FileStream fs_pm = File.OpenRead(file_pm))
            {
                // Only the header and up to 64 directory records are read here.
                byte[] head_pm = new byte[12 + 64 * 16];
                int read_pm = fs_pm.Read(head_pm, 0, head_pm.Length);
                // A file whose whole directory does not fit in the bytes read is rejected.
                if (read_pm < 12 || 12 + U16_pm(head_pm, 4) * 16 > read_pm)
                    return;
                int nameOffset_pm = Table_pm(head_pm, "name");
                if (nameOffset_pm < 0)
                    return;
                int rec_pm = 12;
                // Table_pm has already found the name record, so this loop stops on it and reads
                // the table length at rec + 12.
                while (Encoding.ASCII.GetString(head_pm, rec_pm, 4) != "name")
                    rec_pm += 16;
                byte[] d = new byte[U32_pm(head_pm, rec_pm + 12)];
                fs_pm.Position = nameOffset_pm;
                fs_pm.Read(d, 0, d.Length);
                // The name table header holds count at +2 and stringOffset at +4, and 12-byte
                // records follow from +6.
                int count_pm = U16_pm(d, 2), strings_pm = U16_pm(d, 4);
                for (int i = 0; i < count_pm; i++)
                {
                    int r = 6 + i * 12;
                    int platform_pm = U16_pm(d, r), id_pm = U16_pm(d, r + 6), len_pm = U16_pm(d, r + 8), off_pm = strings_pm + U16_pm(d, r + 10);
                    // Only family (id 1) and subfamily (id 2) from Windows (UTF-16BE) or Macintosh
                    // (read as ASCII) records are kept.
                    if ((id_pm != 1 && id_pm != 2) || (platform_pm != 3 && platform_pm != 1))
                        continue;
                    string s = platform_pm == 3 ? Encoding.BigEndianUnicode.GetString(d, off_pm, len_pm) : Encoding.ASCII.GetString(d, off_pm, len_pm);
                    // A Windows record overwrites any earlier value, while a Macintosh one fills
                    // only an empty slot, so the last Windows name read wins.
                    if (id_pm == 1 && (family_pm == null || platform_pm == 3))
                        family_pm = s;
                    else if (id_pm == 2 && (sub_pm == null || platform_pm == 3))
                        sub_pm = s;
                }
            }
        }
    }
}
