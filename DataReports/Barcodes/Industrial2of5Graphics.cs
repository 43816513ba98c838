/*
 * Encodes digits as Industrial 2 of 5 with an optional mod-10 check digit. Only the bars carry
 * data, and every space has width 1.
 */
namespace DataReports.Barcodes
{
    /// <summary>Industrial (standard) 2 of 5: digits in the bars only, optional mod-10 check.</summary>
    public class Industrial2of5Graphics : BarcodeGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.Industrial2of5; } }
        public float WideNarrowRatio { get; set; } = 3;

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!Digits_pm(code)) return null;
            string s = EnableCheckSum ? code + Mod10_pm(code, 3, 1) : code;
            BarPattern_pm p = new BarPattern_pm(code, s);
            float w = WideNarrowRatio;
            p.Add(true, w); p.Add(false, 1); p.Add(true, w); p.Add(false, 1); p.Add(true, 1); p.Add(false, 1);
            foreach (char c in s)
                for (int i = 4; i >= 0; i--) { p.Add(true, ((TwoOfFive_pm[c - '0'] >> i) & 1) != 0 ? w : 1); p.Add(false, 1); }
            p.Add(true, w); p.Add(false, 1); p.Add(true, 1); p.Add(false, 1); p.Add(true, w);
            return p;
        }
    }
}
