/*
 * Encodes Code 39. Map_pm turns the code into Code 39 characters: here it returns the code
 * unchanged, while the extended subclass uses pairs with $ % / +. Encode_pm checks the result
 * against the 43 data characters and adds the optional mod-43 check. It then wraps the string in
 * '*' and draws each character from its mask with WideNarrowRatio.
 */
namespace DataReports.Barcodes
{
    /// <summary>Code 39: 43 characters between '*' start/stop, optional mod-43 check.</summary>
    public class Code39Graphics : BarcodeGraphics
    {
        const string Chars_pm = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
        static readonly int[] Masks_pm = {
            0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
            0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
            0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
            0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
            0x0A2, 0x08A, 0x02A, 0x094 };

        public override BarCodeType BarcodeType { get { return BarCodeType.Code39; } }
        public float WideNarrowRatio { get; set; } = 3;

        /// <summary>The code in Code 39 characters, or null.</summary>
        internal virtual string Map_pm(string code)
        {
            return code;
        }

        internal override BarPattern_pm Encode_pm(string code)
        {
            string s = Map_pm(code);
            // '*' is left out of the allowed set because it is added only as the start and stop
            // character.
            if (!All_pm(s, Chars_pm.Substring(0, 43))) return null;
            if (EnableCheckSum) s += Chars_pm[ModWeighted_pm(s, Chars_pm, 1, 43)];
            s = "*" + s + "*";
            BarPattern_pm p = new BarPattern_pm(code, s);
            foreach (char c in s)
            {
                // No gap is added before the first character, while the pattern's Width is still
                // 0.
                if (p.Width > 0) p.Add(false, 1);
                p.Wide(Masks_pm[Chars_pm.IndexOf(c)], 9, WideNarrowRatio);
            }
            return p;
        }
    }

    /// <summary>Code 39 full ASCII: other characters go as pairs with $ % / +.</summary>
    public class Code39ExtendedGraphics : Code39Graphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.Code39Extended; } }

        internal override string Map_pm(string code)
        {
            return FullAscii_pm(code, "$%/+");
        }
    }
}
