/*
 * Encodes digits and '-' as Code 11. It appends the C check and, with UseBoth_CandK, a K check,
 * then frames the characters with the 0x06 mask at both ends and spaces of 1 between them.
 */
namespace DataReports.Barcodes
{
    /// <summary>Code 11: digits and '-', with the C and optional K check characters.</summary>
    public class Code11Graphics : BarcodeGraphics
    {
        const string Chars_pm = "0123456789-";
        static readonly int[] Masks_pm = { 0x01, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0C, 0x03, 0x12, 0x10, 0x04 };

        public override BarCodeType BarcodeType { get { return BarCodeType.Code11; } }
        public Code11CheckSum CheckSum { get; set; } = Code11CheckSum.UseBoth_CandK;

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!All_pm(code, Chars_pm)) return null;
            string s = code;
            // A check value of 10 becomes '-', the last character of Chars_pm. K is computed after
            // C is appended, so C is part of what K covers.
            if (EnableCheckSum && CheckSum != Code11CheckSum.None) s += Chars_pm[ModWeighted_pm(s, Chars_pm, 10, 11)];
            if (EnableCheckSum && CheckSum == Code11CheckSum.UseBoth_CandK) s += Chars_pm[ModWeighted_pm(s, Chars_pm, 9, 11)];
            BarPattern_pm p = new BarPattern_pm(code, s);
            p.Wide(0x06, 5, 2.5f);
            foreach (char c in s)
            {
                p.Add(false, 1);
                p.Wide(Masks_pm[Chars_pm.IndexOf(c)], 5, 2.5f);
            }
            p.Add(false, 1);
            p.Wide(0x06, 5, 2.5f);
            return p;
        }
    }
}
