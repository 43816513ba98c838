/*
 * Encodes digits and - $ : / . + as Codabar. The start and stop letters come from StartStopPair,
 * and an optional mod-16 check character goes before the stop letter.
 */
namespace DataReports.Barcodes
{
    /// <summary>Codabar: digits and - $ : / . + between a start and a stop letter, optional mod-16 check.</summary>
    public class CodaBarGraphics : BarcodeGraphics
    {
        const string Chars_pm = "0123456789-$:/.+ABCD";
        static readonly int[] Masks_pm = { 0x03, 0x06, 0x09, 0x60, 0x12, 0x42, 0x21, 0x24, 0x30, 0x48, 0x0C, 0x18, 0x45, 0x51, 0x54, 0x15, 0x1A, 0x29, 0x0B, 0x0E };

        public override BarCodeType BarcodeType { get { return BarCodeType.CodaBar; } }
        public CodaBarStartStopPair StartStopPair { get; set; }
        public float WideNarrowRatio { get; set; } = 3;

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!All_pm(code, Chars_pm.Substring(0, 16))) return null;
            // StartStopPair / 4 picks the start letter and % 4 the stop letter, so BC (6) gives
            // start B and stop C.
            char start = "ABCD"[(int)StartStopPair / 4], stop = "ABCD"[(int)StartStopPair % 4];
            string s = start + code;
            if (EnableCheckSum)
            {
                // Sums the Chars_pm positions of start, data and stop. For A, "1", B this is
                // 16+1+17 = 34, and 34 % 16 = 2, giving check position 14, which is '.'.
                int sum = Chars_pm.IndexOf(stop);
                foreach (char c in s) sum += Chars_pm.IndexOf(c);
                s += Chars_pm[(16 - sum % 16) % 16];
            }
            s += stop;
            BarPattern_pm p = new BarPattern_pm(code, s);
            foreach (char c in s)
            {
                if (p.Width > 0) p.Add(false, 1);
                p.Wide(Masks_pm[Chars_pm.IndexOf(c)], 7, WideNarrowRatio);
            }
            return p;
        }
    }
}
