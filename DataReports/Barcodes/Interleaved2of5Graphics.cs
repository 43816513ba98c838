/*
 * Encodes digits as Interleaved 2 of 5. After the optional check digit the string is padded to
 * even length, and each digit pair is drawn with the first digit in bars and the second in spaces.
 */
namespace DataReports.Barcodes
{
    /// <summary>Interleaved 2 of 5: digit pairs in bars and spaces, optional mod-10 check, odd lengths get a leading 0.</summary>
    public class Interleaved2of5Graphics : BarcodeGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.Interleaved2of5; } }
        public float WideNarrowRatio { get; set; } = 3;

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!Digits_pm(code)) return null;
            string s = EnableCheckSum ? code + Mod10_pm(code, 3, 1) : code;
            // Padding comes after the check digit, so the check covers the code alone; "123"
            // without a check becomes "0123".
            if (s.Length % 2 != 0) s = "0" + s;
            BarPattern_pm p = new BarPattern_pm(code, s);
            p.Wide(0, 4, 1);
            for (int k = 0; k < s.Length; k += 2)
                for (int i = 4; i >= 0; i--)
                    p.Wide((((TwoOfFive_pm[s[k] - '0'] >> i) & 1) << 1) | ((TwoOfFive_pm[s[k + 1] - '0'] >> i) & 1), 2, WideNarrowRatio);
            p.Wide(4, 3, WideNarrowRatio);
            return p;
        }
    }
}
