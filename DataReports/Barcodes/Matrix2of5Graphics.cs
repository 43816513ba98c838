/*
 * Encodes a digit string as a Matrix 2 of 5 bar pattern: fixed start widths, then each digit's
 * five elements from the shared TwoOfFive_pm table with a narrow gap after each, then fixed stop
 * widths.
 */
namespace DataReports.Barcodes
{
    /// <summary>Matrix 2 of 5: each digit three bars and two spaces, optional mod-10 check.</summary>
    public class Matrix2of5Graphics : BarcodeGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.Matrix2of5; } }

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!Digits_pm(code)) return null;
            // The check digit is appended only when EnableCheckSum is set, and only to the encoded
            // string s; code itself stays unchanged.
            string s = EnableCheckSum ? code + Mod10_pm(code, 3, 1) : code;
            BarPattern_pm p = new BarPattern_pm(code, s);
            p.Widths("411111");
            foreach (char c in s) { p.Wide(TwoOfFive_pm[c - '0'], 5, 3); p.Add(false, 1); }
            p.Widths("41111");
            return p;
        }
    }
}
