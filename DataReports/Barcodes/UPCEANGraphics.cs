namespace DataReports.Barcodes
{
    /// <summary>
    /// Base of the UPC/EAN symbologies: digit codes, the mod-10 check digit and the 2- or 5-digit add-on
    /// drawn SupplementLeftPad (in Unit) right of the symbol.
    /// </summary>
    public abstract class UPCEANGraphics : BarcodeGraphics
    {
        const string L_pm = "0001101001100100100110111101010001101100010101111011101101101110001011";
        /// <summary>Parities of the supplement digits by its check value (high bit first, 1 = G).</summary>
        static readonly int[] Ext5_pm = { 0x18, 0x14, 0x12, 0x11, 0x0C, 0x06, 0x03, 0x0A, 0x09, 0x05 };

        internal UPCEANGraphics() { }

        public float SupplementLeftPad { get; set; } = 5;
        public UPCSupplement UPCSupplement { get; set; }
        public string UPCSupplementText { get; set; } = string.Empty;

        /// <summary>True when <paramref name="data"/> fits the add-on kind (always for None).</summary>
        public static bool IsValidSupplement(UPCSupplement supplement, string data)
        {
            return supplement == UPCSupplement.None || (Digits_pm(data) && data.Length == (supplement == UPCSupplement.Digits2 ? 2 : 5));
        }

        /// <summary>The digit's 7 modules in set 'L' (odd), 'G' (even) or 'R' (right half).</summary>
        internal static string Code_pm(char digit, char set)
        {
            char[] c = L_pm.Substring((digit - '0') * 7, 7).ToCharArray();
            if (set == 'L') return new string(c);
            for (int i = 0; i < 7; i++) c[i] = c[i] == '0' ? '1' : '0';
            if (set == 'G') System.Array.Reverse(c);
            return new string(c);
        }

        /// <summary>The whole number with its check digit, or null when the data does not fit.</summary>
        internal abstract string Number_pm(string data);

        /// <summary>Adds the symbol's bars and code texts for the number.</summary>
        internal abstract void Bars_pm(BarPattern_pm p, string number);

        /// <summary>Number with the check digit computed, or accepted when given and right.</summary>
        internal static string Checked_pm(string data, int length)
        {
            if (!Digits_pm(data) || (data.Length != length - 1 && data.Length != length)) return null;
            string n = data.Substring(0, length - 1);
            n += Mod10_pm(n, 3, 1);
            return data.Length == length && data != n ? null : n;
        }

        public override bool IsValidData(string data)
        {
            return Number_pm(data) != null;
        }

        internal override BarPattern_pm Encode_pm(string code)
        {
            string n = Number_pm(code);
            if (n == null || !IsValidSupplement(UPCSupplement, UPCSupplementText)) return null;
            BarPattern_pm p = new BarPattern_pm(n, n);
            Bars_pm(p, n);
            if (UPCSupplement != UPCSupplement.None)
            {
                string s = UPCSupplementText;
                int parity = s.Length == 2 ? (int.Parse(s) % 4) << 3 : Ext5_pm[(10 - (Mod10_pm(s, 3, 9) - '0')) % 10];
                p.Add(false, Module > 0 ? SupplementLeftPad / Module : 0);
                float from = p.Width;
                p.Bits("1011");
                for (int i = 0; i < s.Length; i++)
                    p.Bits((i > 0 ? "01" : "") + Code_pm(s[i], ((parity >> (4 - i)) & 1) != 0 ? 'G' : 'L'));
                p.Text_pm(s, from, p.Width);
                p.Text += " " + s;
                p.SymbolText += " " + s;
            }
            return p;
        }
    }

    /// <summary>EAN-13: 12 digits and the check digit; the first digit sets the parities of the left half.</summary>
    public class EAN13Graphics : UPCEANGraphics
    {
        static readonly int[] First_pm = { 0x00, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A };

        public override BarCodeType BarcodeType { get { return BarCodeType.EAN13; } }

        internal override string Number_pm(string data)
        {
            return Checked_pm(data, 13);
        }

        internal override void Bars_pm(BarPattern_pm p, string n)
        {
            int parity = First_pm[n[0] - '0'];
            p.Bits("101", 1);
            for (int i = 1; i <= 6; i++) p.Bits(Code_pm(n[i], ((parity >> (6 - i)) & 1) != 0 ? 'G' : 'L'));
            p.Bits("01010", 1);
            for (int i = 7; i <= 12; i++) p.Bits(Code_pm(n[i], 'R'));
            p.Bits("101", 1);
            p.Text_pm(n.Substring(0, 1), -8, -1);
            p.Text_pm(n.Substring(1, 6), 3, 45);
            p.Text_pm(n.Substring(7, 6), 50, 92);
        }
    }

    /// <summary>EAN-8: 7 digits and the check digit.</summary>
    public class EAN8Graphics : UPCEANGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.EAN8; } }

        internal override string Number_pm(string data)
        {
            return Checked_pm(data, 8);
        }

        internal override void Bars_pm(BarPattern_pm p, string n)
        {
            p.Bits("101", 1);
            for (int i = 0; i < 4; i++) p.Bits(Code_pm(n[i], 'L'));
            p.Bits("01010", 1);
            for (int i = 4; i < 8; i++) p.Bits(Code_pm(n[i], 'R'));
            p.Bits("101", 1);
            p.Text_pm(n.Substring(0, 4), 3, 31);
            p.Text_pm(n.Substring(4, 4), 36, 64);
        }
    }

    /// <summary>UPC-A: 11 digits and the check digit.</summary>
    public class UPCAGraphics : UPCEANGraphics
    {
        public override BarCodeType BarcodeType { get { return BarCodeType.UPCA; } }

        internal override string Number_pm(string data)
        {
            return Checked_pm(data, 12);
        }

        internal override void Bars_pm(BarPattern_pm p, string n)
        {
            p.Bits("101", 1);
            for (int i = 0; i < 6; i++) p.Bits(Code_pm(n[i], 'L'), (byte)(i == 0 ? 1 : 0));
            p.Bits("01010", 1);
            for (int i = 6; i < 12; i++) p.Bits(Code_pm(n[i], 'R'), (byte)(i == 11 ? 1 : 0));
            p.Bits("101", 1);
            p.Text_pm(n.Substring(0, 1), -8, -1);
            p.Text_pm(n.Substring(1, 5), 10, 45);
            p.Text_pm(n.Substring(6, 5), 50, 85);
            p.Text_pm(n.Substring(11, 1), 96, 103);
        }
    }

    /// <summary>
    /// UPC-E: a zero-suppressed UPC-A of number system 0 or 1. Takes 6 digits (system 0), 7 (system and 6),
    /// 8 (with the check digit) or the 11/12-digit UPC-A number when it can be suppressed.
    /// </summary>
    public class UPCEGraphics : UPCEANGraphics
    {
        static readonly int[] Parity_pm = { 0x38, 0x34, 0x32, 0x31, 0x2C, 0x26, 0x23, 0x2A, 0x29, 0x25 };

        public override BarCodeType BarcodeType { get { return BarCodeType.UPCE; } }

        /// <summary>The UPC-A body (11 digits) of number system and six UPC-E digits.</summary>
        static string Expand_pm(string e)
        {
            string m = e.Substring(1, 6);
            switch (m[5])
            {
                case '0': case '1': case '2': return e[0] + m.Substring(0, 2) + m[5] + "0000" + m.Substring(2, 3);
                case '3': return e[0] + m.Substring(0, 3) + "00000" + m.Substring(3, 2);
                case '4': return e[0] + m.Substring(0, 4) + "00000" + m[4];
                default: return e[0] + m.Substring(0, 5) + "0000" + m[5];
            }
        }

        /// <summary>Number system, six digits and the check digit.</summary>
        internal override string Number_pm(string data)
        {
            if (!Digits_pm(data)) return null;
            string e = null;
            if (data.Length == 6) e = "0" + data;
            else if (data.Length == 7 || data.Length == 8) e = data.Substring(0, 7);
            else if (data.Length == 11 || data.Length == 12)
            {
                string a = data.Substring(0, 11);
                foreach (string c in new[] { a.Substring(1, 2) + a.Substring(8, 3) + a[3], a.Substring(1, 3) + a.Substring(9, 2) + "3", a.Substring(1, 4) + a[10] + "4", a.Substring(1, 5) + a[10] })
                    if (Expand_pm(a[0] + c) == a) { e = a[0] + c; break; }
            }
            if (e == null || e[0] > '1') return null;
            char check = Mod10_pm(Expand_pm(e), 3, 1);
            if ((data.Length == 8 || data.Length == 12) && data[data.Length - 1] != check) return null;
            return e + check;
        }

        internal override void Bars_pm(BarPattern_pm p, string n)
        {
            int parity = Parity_pm[n[7] - '0'] ^ (n[0] == '1' ? 0x3F : 0);
            p.Bits("101", 1);
            for (int i = 1; i <= 6; i++) p.Bits(Code_pm(n[i], ((parity >> (6 - i)) & 1) != 0 ? 'G' : 'L'));
            p.Bits("010101", 1);
            p.Text_pm(n.Substring(0, 1), -8, -1);
            p.Text_pm(n.Substring(1, 6), 3, 45);
            p.Text_pm(n.Substring(7, 1), 52, 59);
        }
    }
}
