using System;
using System.Text;

namespace DataReports
{
    /// <summary>
    /// Arabic letter shaping: letters become their presentation forms (isolated, final, initial,
    /// medial) from how they join their neighbours in logical order; marks are passed over when
    /// joining, and lam followed by alef becomes one ligature (the text gets shorter). Option
    /// LETTERS_SHAPE (8) is the one the engine uses.
    /// </summary>
    internal class ArabicShaping
    {
        internal const int LETTERS_SHAPE = 8;

        private int _options_pm;
        private bool _error_pm;

        // Isolated presentation form of U+0621..U+064A (0 = not a letter that changes) and the
        // number of forms: 1 none joins, 2 joins the letter before only, 4 joins both sides.
        private static readonly ushort[] _forms_pm = {
            0xFE80, 0xFE81, 0xFE83, 0xFE85, 0xFE87, 0xFE89, 0xFE8D, 0xFE8F, 0xFE93, 0xFE95, 0xFE99, 0xFE9D, 0xFEA1, 0xFEA5,
            0xFEA9, 0xFEAB, 0xFEAD, 0xFEAF, 0xFEB1, 0xFEB5, 0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5, 0xFEC9, 0xFECD,
            0, 0, 0, 0, 0, 0,
            0xFED1, 0xFED5, 0xFED9, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEE9, 0xFEED, 0xFEEF, 0xFEF1 };
        private static readonly byte[] _count_pm = {
            1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4,
            0, 0, 0, 0, 0, 0,
            4, 4, 4, 4, 4, 4, 4, 2, 2, 4 };
        // Persian and Urdu letters: code, isolated form, number of forms.
        private static readonly int[] _extForms_pm = {
            0x0679, 0xFB66, 4, 0x067E, 0xFB56, 4, 0x0686, 0xFB7A, 4, 0x0688, 0xFB88, 2, 0x0691, 0xFB8C, 2,
            0x0698, 0xFB8A, 2, 0x06A9, 0xFB8E, 4, 0x06AF, 0xFB92, 4, 0x06BA, 0xFB9E, 2, 0x06BE, 0xFBAA, 4,
            0x06C1, 0xFBA6, 4, 0x06CC, 0xFBFC, 4, 0x06D2, 0xFBAE, 2 };

        internal ArabicShaping(int options)
        {
            _options_pm = options;
        }

        internal bool Error
        {
            get { return _error_pm; }
        }

        private static bool IsTransparent_pm(char c)
        {
            return (c >= 0x064B && c <= 0x065F) || c == 0x0670 || (c >= 0x06D6 && c <= 0x06ED);
        }

        /// <summary>Isolated form and form count of a letter; count 0 for a character that does not join.</summary>
        private static int Forms_pm(char c, out int count_pm)
        {
            count_pm = 0;
            if (c == 0x0640)
            {
                count_pm = 4;
                return c;
            }
            if (c >= 0x0621 && c <= 0x064A)
            {
                count_pm = _count_pm[c - 0x0621];
                return _forms_pm[c - 0x0621];
            }
            for (int i = 0; i < _extForms_pm.Length; i += 3)
            {
                if (_extForms_pm[i] == c)
                {
                    count_pm = _extForms_pm[i + 2];
                    return _extForms_pm[i + 1];
                }
            }
            return c;
        }

        private static int Neighbour_pm(string text_pm, int i, int step_pm)
        {
            for (i += step_pm; i >= 0 && i < text_pm.Length; i += step_pm)
            {
                if (!IsTransparent_pm(text_pm[i]))
                    return i;
            }
            return -1;
        }

        private static int LamAlef_pm(char c)
        {
            switch ((int)c)
            {
                case 0x0622: return 0xFEF5;
                case 0x0623: return 0xFEF7;
                case 0x0625: return 0xFEF9;
                case 0x0627: return 0xFEFB;
            }
            return 0;
        }

        internal string shape(string text)
        {
            _error_pm = false;
            if ((_options_pm & LETTERS_SHAPE) == 0 || string.IsNullOrEmpty(text))
                return text;
            try
            {
                StringBuilder sb_pm = new StringBuilder(text.Length);
                int count_pm, prevCount_pm, nextCount_pm;
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    int iso_pm = Forms_pm(c, out count_pm);
                    if (count_pm == 0 || c == 0x0640)
                    {
                        sb_pm.Append(c);
                        continue;
                    }
                    int prev_pm = Neighbour_pm(text, i, -1);
                    bool joinPrev_pm = prev_pm >= 0 && Forms_pm(text[prev_pm], out prevCount_pm) >= 0 && prevCount_pm == 4;
                    if (c == 0x0644 && i + 1 < text.Length && LamAlef_pm(text[i + 1]) != 0)
                    {
                        sb_pm.Append((char)(LamAlef_pm(text[i + 1]) + (joinPrev_pm ? 1 : 0)));
                        i++;
                        continue;
                    }
                    int next_pm = Neighbour_pm(text, i, 1);
                    bool joinNext_pm = count_pm == 4 && next_pm >= 0 && Forms_pm(text[next_pm], out nextCount_pm) >= 0 && nextCount_pm >= 2;
                    int form_pm = count_pm == 1 ? 0
                        : count_pm == 2 ? (joinPrev_pm ? 1 : 0)
                        : joinPrev_pm ? (joinNext_pm ? 3 : 1) : (joinNext_pm ? 2 : 0);
                    sb_pm.Append((char)(iso_pm + form_pm));
                }
                return sb_pm.ToString();
            }
            catch (Exception)
            {
                _error_pm = true;
                return text;
            }
        }
    }
}
