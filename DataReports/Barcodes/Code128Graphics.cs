/*
 * Encodes text as Code 128. Encode_pm takes its values from Input_pm and picks a start code and
 * set switches as it walks them. It then adds the weighted mod-103 check and turns each value into
 * six widths from Widths_pm before the stop pattern. EAN128Graphics overrides only Input_pm, so
 * GS1 input uses the same encoder with FNC1 as -1.
 */
using System.Collections.Generic;
using System.Text;

namespace DataReports.Barcodes
{
    /// <summary>Code 128: ASCII with automatic choice of the sets A, B and C, mod-103 check.</summary>
    public class Code128Graphics : BarcodeGraphics
    {
        /// <summary>Element widths of the values 0..105, six per value.</summary>
        const string Widths_pm =
            "212222222122222221121223121322131222122213122312132212221213221312231212112232122132122231113222" +
            "123122123221223211221132221231213212223112312131311222321122321221312212322112322211212123212321" +
            "232121111323131123131321112313132113132311211313231113231311112133112331132131113123113321133121" +
            "313121211331231131213113213311213131311123311321331121312113312311332111314111221411431111111224" +
            "111422121124121421141122141221112214112412122114122411142112142211241211221114413111241112134111" +
            "111242121142121241114212124112124211411212421112421211212141214121412121111143111341131141114113" +
            "114311411113411311113141114131311141411131211412211214211232";
        /// <summary>The FNC1 function character in the input.</summary>
        internal const int Fnc1_pm = -1;

        public override BarCodeType BarcodeType { get { return BarCodeType.Code128; } }

        /// <summary>The characters to encode (FNC1 as -1) and the text shown for them.</summary>
        internal virtual List<int> Input_pm(string code, out string text)
        {
            text = code;
            List<int> r = new List<int>();
            foreach (char c in code) r.Add(c);
            return r;
        }

        static int DigitRun_pm(List<int> s, int i)
        {
            int n = 0;
            while (i + n < s.Count && s[i + n] >= '0' && s[i + n] <= '9') n++;
            return n;
        }

        internal override BarPattern_pm Encode_pm(string code)
        {
            string text;
            List<int> s = Input_pm(code, out text);
            // Empty input, or any character above 127, gives null.
            if (s.Count == 0 || s.Exists(c => c > 127)) return null;
            List<int> v = new List<int>();
            int set = -1; // 0 = A, 1 = B, 2 = C
            for (int i = 0; i < s.Count;)
            {
                int run = DigitRun_pm(s, i), c = s[i];
                // Set C packs two digits into one value. It is chosen for a run of four or more
                // digits, kept while two or more digits follow, or used when the whole input is
                // exactly two digits. An odd trailing digit is left for the next pass, which then
                // leaves set C.
                if (run >= 4 || (set == 2 && run >= 2) || (run == 2 && run == s.Count))
                {
                    if (set != 2) v.Add(set < 0 ? 105 : 99);
                    set = 2;
                    for (; run >= 2; run -= 2, i += 2) v.Add((s[i] - '0') * 10 + s[i + 1] - '0');
                }
                else if (c == Fnc1_pm)
                {
                    // An FNC1 with no start yet sets the start code: C (105) if four or more
                    // digits follow it, otherwise B (104).
                    if (set < 0) { set = DigitRun_pm(s, i + 1) >= 4 ? 2 : 1; v.Add(103 + set); }
                    v.Add(102);
                    i++;
                }
                else
                {
                    // Control characters need set A and characters from 96 up need B; others stay
                    // in A if already there, else go to B. A switch adds 101 (to A) or 100 (to B),
                    // and the first character adds start 103 or 104.
                    int need = c < 32 ? 0 : c >= 96 ? 1 : set == 0 ? 0 : 1;
                    if (set != need) v.Add(set < 0 ? 103 + need : need == 0 ? 101 : 100);
                    set = need;
                    // A tab (9) gives 73 in set A, and 'A' (65) gives 33.
                    v.Add(c < 32 ? c + 64 : c - 32);
                    i++;
                }
            }
            int sum = v[0];
            // The start value has weight 1 and each later value its position: start B (104) then
            // 'A' (33) gives 137, and 137 % 103 = 34.
            for (int i = 1; i < v.Count; i++) sum += i * v[i];
            v.Add(sum % 103);
            BarPattern_pm p = new BarPattern_pm(text, text);
            foreach (int x in v) p.Widths(Widths_pm.Substring(x * 6, 6));
            p.Widths("2331112");
            return p;
        }
    }

    /// <summary>GS1-128: a leading FNC1, and each FNC1Substitute character becomes FNC1.</summary>
    public class EAN128Graphics : Code128Graphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.EAN128; } }
        public string FNC1Substitute { get; set; } = "#";

        internal override List<int> Input_pm(string code, out string text)
        {
            StringBuilder t = new StringBuilder();
            List<int> r = new List<int> { Fnc1_pm };
            foreach (char c in code)
            {
                // Each FNC1Substitute character becomes FNC1 and is left out of the shown text;
                // one before any data is dropped. "#01#17" gives FNC1 0 1 FNC1 1 7 with text
                // "0117".
                if (string.IsNullOrEmpty(FNC1Substitute) || FNC1Substitute.IndexOf(c) < 0) { r.Add(c); t.Append(c); }
                else if (r.Count > 1) r.Add(Fnc1_pm);
            }
            text = t.ToString();
            // With no data characters the list is empty, so Encode_pm returns null.
            return r.Count > 1 ? r : new List<int>();
        }
    }
}
