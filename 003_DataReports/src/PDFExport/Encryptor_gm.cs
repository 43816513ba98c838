using System;
using System.Security.Cryptography;
using System.Text;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Standard security handler with RC4 (ISO 32000-1 §7.6.3): revision 2 for 40-bit keys,
	/// revision 3 for 128-bit keys. AES is left to pdf-options.
	/// </summary>
	internal class Encryptor_gm : PdfObject
	{
		static readonly byte[] _pad_pm = {
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
		internal bool useEncryption_gm;
		byte[] _key_pm, _objKey_pm, _o_pm, _u_pm;
		int _revision_pm, _p_pm;

		internal Encryptor_gm(DocumentBase doc) : base(doc)
		{
		}

		static byte[] Pad_pm(string password)
		{
			byte[] p = Encoding.GetEncoding(1252).GetBytes(password ?? string.Empty);
			byte[] r = new byte[32];
			int n = Math.Min(32, p.Length);
			Array.Copy(p, r, n);
			Array.Copy(_pad_pm, 0, r, n, 32 - n);
			return r;
		}

		static byte[] Md5_pm(params byte[][] parts)
		{
			using (MD5 md5 = MD5.Create())
			{
				foreach (byte[] b in parts) md5.TransformBlock(b, 0, b.Length, null, 0);
				md5.TransformFinalBlock(new byte[0], 0, 0);
				return md5.Hash;
			}
		}

		static byte[] Rc4_pm(byte[] key, byte[] data, int length)
		{
			byte[] s = new byte[256];
			for (int i = 0; i < 256; i++) s[i] = (byte)i;
			for (int i = 0, j = 0; i < 256; i++)
			{
				j = (j + s[i] + key[i % key.Length]) & 255;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
			}
			byte[] r = new byte[length];
			for (int k = 0, i = 0, j = 0; k < length; k++)
			{
				i = (i + 1) & 255;
				j = (j + s[i]) & 255;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
				r[k] = (byte)(data[k] ^ s[(s[i] + s[j]) & 255]);
			}
			return r;
		}

		/// <summary>Algorithm 2 (key), 3 (/O), 4 and 5 (/U).</summary>
		internal void InitializeEncryptor_gm(string owner, string user, bool unused)
		{
			SecurityManager sm = doc_gm.SecurityManager;
			if (sm.Encryption == Encryption.AES_128Bit || sm.Encryption == Encryption.AES_256Bit)
				throw new NotSupportedException("AES encryption is not supported; use RC4_40Bit or RC4_128Bit.");
			_revision_pm = sm.Encryption == Encryption.RC4_40Bit ? 2 : 3;
			int n = _revision_pm == 2 ? 5 : 16;
			_p_pm = sm.Permissions_gm;
			if (Helper_gm.IsNullString_gm(owner)) owner = user;
			byte[] ok = Md5_pm(Pad_pm(owner));
			if (_revision_pm == 3) for (int i = 0; i < 50; i++) ok = Md5_pm(ok);
			Array.Resize(ref ok, n);
			_o_pm = Rc4_pm(ok, Pad_pm(user), 32);
			if (_revision_pm == 3) _o_pm = Rounds_pm(ok, _o_pm);
			byte[] p = BitConverter.GetBytes(_p_pm);
			_key_pm = Md5_pm(Pad_pm(user), _o_pm, p, doc_gm.ID_gm);
			if (_revision_pm == 3) for (int i = 0; i < 50; i++) _key_pm = Md5_pm(Take_pm(_key_pm, n));
			_key_pm = Take_pm(_key_pm, n);
			if (_revision_pm == 2)
				_u_pm = Rc4_pm(_key_pm, _pad_pm, 32);
			else
			{
				_u_pm = Rounds_pm(_key_pm, Rc4_pm(_key_pm, Md5_pm(_pad_pm, doc_gm.ID_gm), 16));
				Array.Resize(ref _u_pm, 32);
			}
			useEncryption_gm = true;
		}

		static byte[] Take_pm(byte[] b, int n)
		{
			byte[] r = new byte[n];
			Array.Copy(b, r, n);
			return r;
		}

		/// <summary>Revision 3: 19 more RC4 passes with the key XORed by the pass number.</summary>
		static byte[] Rounds_pm(byte[] key, byte[] data)
		{
			for (int i = 1; i <= 19; i++)
			{
				byte[] k = new byte[key.Length];
				for (int j = 0; j < k.Length; j++) k[j] = (byte)(key[j] ^ i);
				data = Rc4_pm(k, data, data.Length);
			}
			return data;
		}

		/// <summary>Algorithm 1: the key of one object.</summary>
		internal void GenerateObjKey_gm(int obj, int gen)
		{
			byte[] h = Md5_pm(_key_pm, new byte[] { (byte)obj, (byte)(obj >> 8), (byte)(obj >> 16), (byte)gen, (byte)(gen >> 8) });
			_objKey_pm = Take_pm(h, Math.Min(_key_pm.Length + 5, 16));
		}

		internal byte[] Encrypt_gm(byte[] buf, int len)
		{
			return Rc4_pm(_objKey_pm, buf, len);
		}

		internal int GetCliperDataSize_gm(int len)
		{
			return len;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm(string.Format("<</Filter /Standard /V {0} /R {1} /Length {2} /P {3} /O <", _revision_pm - 1, _revision_pm, _key_pm.Length * 8, _p_pm));
			bs.WriteHex_gm(_o_pm);
			bs.Write_gm("> /U <");
			bs.WriteHex_gm(_u_pm);
			bs.Write13_gm(">>>");
			bs.Write13_gm("endobj");
		}
	}
}
