/*
 * Builds a POSTNET pattern: it checks the length, always appends a correction digit, then frames
 * the digits' bars with one bar at each end.
 */
namespace DataReports.Barcodes
{
    /// <summary>POSTNET: 5, 9 or 11 digits and a correction digit as tall and short bars; BarHeight is the tall bar.</summary>
    public class PostNetGraphics : BarcodeGraphics
    {
        static readonly int[] Masks_pm = { 24, 3, 5, 6, 9, 10, 12, 17, 18, 20 };

        public override BarCodeType BarcodeType { get { return BarCodeType.PostNet; } }

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!Digits_pm(code) || (code.Length != 5 && code.Length != 9 && code.Length != 11)) return null;
            // The correction digit is always appended, because no EnableCheckSum switch applies
            // here.
            string s = code + Mod10_pm(code, 1, 1);
            BarPattern_pm p = new BarPattern_pm(code, s);
            p.Add(true, 1);
            foreach (char c in s)
                for (int i = 4; i >= 0; i--) { p.Add(false, 1.25f); p.Add(true, 1, (byte)(((Masks_pm[c - '0'] >> i) & 1) != 0 ? 0 : 2)); }
            p.Add(false, 1.25f);
            p.Add(true, 1);
            return p;
        }
    }
}
