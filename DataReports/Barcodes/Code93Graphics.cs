namespace DataReports.Barcodes
{
    /// <summary>Code 93: 43 characters (and four shift characters), C and K check characters always.</summary>
    public class Code93Graphics : BarcodeGraphics
    {
        const string Chars_pm = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*";
        static readonly int[] Masks_pm = {
            0x114, 0x148, 0x144, 0x142, 0x128, 0x124, 0x122, 0x150, 0x112, 0x10A,
            0x1A8, 0x1A4, 0x1A2, 0x194, 0x192, 0x18A, 0x168, 0x164, 0x162, 0x134,
            0x11A, 0x158, 0x14C, 0x146, 0x12C, 0x116, 0x1B4, 0x1B2, 0x1AC, 0x1A6,
            0x196, 0x19A, 0x16C, 0x166, 0x136, 0x13A, 0x12E, 0x1D4, 0x1D2, 0x1CA,
            0x16E, 0x176, 0x1AE, 0x126, 0x1DA, 0x1D6, 0x132, 0x15E };

        public override BarCodeType BarcodeType { get { return BarCodeType.Code93; } }

        /// <summary>The code in Code 93 characters (shifts as a b c d), or null.</summary>
        internal virtual string Map_pm(string code)
        {
            return All_pm(code, Chars_pm.Substring(0, 43)) ? code : null;
        }

        internal override BarPattern_pm Encode_pm(string code)
        {
            string s = code == null ? null : Map_pm(code);
            if (string.IsNullOrEmpty(s)) return null;
            s += Chars_pm[ModWeighted_pm(s, Chars_pm, 20, 47)];
            s += Chars_pm[ModWeighted_pm(s, Chars_pm, 15, 47)];
            s = "*" + s + "*";
            BarPattern_pm p = new BarPattern_pm(code, s);
            foreach (char c in s) p.Bits(System.Convert.ToString(Masks_pm[Chars_pm.IndexOf(c)], 2));
            p.Bits("1");
            return p;
        }
    }

    /// <summary>Code 93 full ASCII: other characters go as pairs with the four shift characters.</summary>
    public class Code93ExtendedGraphics : Code93Graphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.Code93Extended; } }

        internal override string Map_pm(string code)
        {
            return FullAscii_pm(code, "abcd");
        }
    }
}
