namespace DataReports.PDFExport
{
	/// <summary>Password protection of the PDF (used when UseEncryption is set).</summary>
	public class SecurityManager
	{
		public bool UseEncryption { get; set; }
		public Encryption Encryption { get; set; } = Encryption.RC4_128Bit;
		public string UserPassword { get; set; }
		public string OwnerPassword { get; set; }
		public bool AllowPrint { get; set; } = true;
		public bool AllowEdit { get; set; } = true;
		public bool AllowCopy { get; set; } = true;
		public bool AllowFormFilling { get; set; } = true;

		/// <summary>The /P value: bits 3 print, 4 modify, 5 copy, 6 annotations and forms; the reserved high bits set.</summary>
		internal int Permissions_gm
		{
			get
			{
				int p = unchecked((int)0xFFFFF0C0);
				if (AllowPrint) p |= 4 | 2048;
				if (AllowEdit) p |= 8 | 1024;
				if (AllowCopy) p |= 16 | 512;
				if (AllowFormFilling) p |= 32 | 256;
				return p;
			}
		}
	}
}
