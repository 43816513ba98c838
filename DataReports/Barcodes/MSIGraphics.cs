namespace DataReports.Barcodes
{
    /// <summary>MSI (modified Plessey): digits as 4 bits each, check digits by CheckSumType.</summary>
    public class MSIGraphics : BarcodeGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.MSI; } }
        public MSICheckSum CheckSumType { get; set; }

        /// <summary>Luhn mod 10: digits doubled from the rightmost one on.</summary>
        static char Mod10_pm(string s)
        {
            int sum = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int d = (s[s.Length - 1 - i] - '0') * ((i & 1) == 0 ? 2 : 1);
                sum += d / 10 + d % 10;
            }
            return (char)('0' + (10 - sum % 10) % 10);
        }

        /// <summary>Mod 11, weights 2..7 from the right; a check value of 10 is the 4-bit value 10.</summary>
        static char Mod11_pm(string s)
        {
            int sum = 0;
            for (int i = 0; i < s.Length; i++) sum += (s[s.Length - 1 - i] - '0') * (i % 6 + 2);
            return (char)('0' + (11 - sum % 11) % 11);
        }

        internal override BarPattern_pm Encode_pm(string code)
        {
            if (!Digits_pm(code)) return null;
            string s = code;
            if (EnableCheckSum)
            {
                s += CheckSumType == MSICheckSum.Modulo10 || CheckSumType == MSICheckSum.Modulo1010 ? Mod10_pm(s) : Mod11_pm(s);
                if (CheckSumType == MSICheckSum.Modulo1010 || CheckSumType == MSICheckSum.Modulo1110) s += Mod10_pm(s);
            }
            BarPattern_pm p = new BarPattern_pm(code, s);
            p.Bits("110");
            foreach (char c in s)
                for (int i = 3; i >= 0; i--) p.Bits((((c - '0') >> i) & 1) != 0 ? "110" : "100");
            p.Bits("1001");
            return p;
        }
    }
}
