/*
 * Builds the PDF standard security handler and encrypts object data with it.
 * InitializeEncryptor_gm must run first: it picks the revision from the document's SecurityManager
 * and derives the file key along with the /O and /U entries, plus /OE, /UE and /Perms for revision
 * 6. Before each object, GenerateObjKey_gm derives that object's key from the file key. Encrypt_gm
 * then uses it with RC4 below revision 4 and AES from revision 4 on. Write_gm writes the /Encrypt
 * dictionary from the same state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Standard security handler (ISO 32000-1 §7.6.3, ISO 32000-2 §7.6.4): RC4 revision 2 for 40-bit
	/// keys and 3 for 128-bit keys, AES-128 (AESV2) revision 4, AES-256 (AESV3) revision 6.
	/// </summary>
	internal class Encryptor_gm : PdfObject
	{
		/// <summary>
		/// A fixed 32-byte table that Pad_pm appends after the password bytes. Revisions 2 and 3
		/// also use it to build /U.
		/// </summary>
		static readonly byte[] _pad_pm = {
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
		internal bool useEncryption_gm;
		/// <summary>
		/// File key, current object key, and the /O, /U, /OE, /UE and /Perms values that Write_gm
		/// writes.
		/// </summary>
		byte[] _key_pm, _objKey_pm, _o_pm, _u_pm, _oe_pm, _ue_pm, _perms_pm;
		int _revision_pm, _p_pm;
		static readonly RandomNumberGenerator _rng_pm = RandomNumberGenerator.Create();

		internal Encryptor_gm(DocumentBase doc) : base(doc)
		{
		}

		/// <summary>
		/// Encodes the password as Windows-1252 and always returns exactly 32 bytes. For example, a
		/// 5-byte password keeps its 5 bytes followed by the first 27 bytes of the table, and
		/// anything longer than 32 bytes is cut to 32.
		/// </summary>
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

		/// <summary>
		/// Plain RC4: it schedules the key, then XORs the first length bytes of data with the
		/// keystream. data must hold at least length bytes.
		/// </summary>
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
			// RC4_40Bit maps to revision 2, RC4_128Bit to 3, AES_128Bit to 4, and any other value
			// to 6.
			_revision_pm = sm.Encryption == Encryption.RC4_40Bit ? 2 : sm.Encryption == Encryption.RC4_128Bit ? 3 : sm.Encryption == Encryption.AES_128Bit ? 4 : 6;
			// File key length in bytes: 5 (40 bits) for revision 2, and 16 for revisions 3 and 4.
			int n = _revision_pm == 2 ? 5 : 16;
			_p_pm = sm.Permissions_gm;
			// With no owner password, the user password also serves as the owner password.
			if (Helper_gm.IsNullString_gm(owner)) owner = user;
			useEncryption_gm = true;
			if (_revision_pm == 6)
			{
				InitializeAes256_pm(owner, user);
				return;
			}
			byte[] ok = Md5_pm(Pad_pm(owner));
			// From revision 3 on, the MD5 of the owner password is re-hashed 50 more times before
			// it is cut to n bytes.
			if (_revision_pm >= 3) for (int i = 0; i < 50; i++) ok = Md5_pm(ok);
			Array.Resize(ref ok, n);
			_o_pm = Rc4_pm(ok, Pad_pm(user), 32);
			if (_revision_pm >= 3) _o_pm = Rounds_pm(ok, _o_pm);
			byte[] p = BitConverter.GetBytes(_p_pm);
			// The file key comes from the padded user password, /O, the four BitConverter bytes of
			// /P and the document ID, so ID_gm must already be set.
			_key_pm = Md5_pm(Pad_pm(user), _o_pm, p, doc_gm.ID_gm);
			if (_revision_pm >= 3) for (int i = 0; i < 50; i++) _key_pm = Md5_pm(Take_pm(_key_pm, n));
			_key_pm = Take_pm(_key_pm, n);
			if (_revision_pm == 2)
				_u_pm = Rc4_pm(_key_pm, _pad_pm, 32);
			else
			{
				// For revision 3 and up, /U is RC4 of MD5(padding table, ID) followed by 19 more
				// passes, 16 bytes long. It is then zero-filled to the 32 bytes the dictionary
				// expects.
				_u_pm = Rounds_pm(_key_pm, Rc4_pm(_key_pm, Md5_pm(_pad_pm, doc_gm.ID_gm), 16));
				Array.Resize(ref _u_pm, 32);
			}
		}

		/// <summary>Algorithms 8 (/U /UE), 9 (/O /OE) and 10 (/Perms) of ISO 32000-2 with a random file key.</summary>
		void InitializeAes256_pm(string owner, string user)
		{
			// Revision 6 does not derive the file key from the passwords. It takes 32 random bytes
			// and stores them wrapped in /UE and /OE.
			_key_pm = Random_pm(32);
			byte[] up = Utf8_pm(user), op = Utf8_pm(owner), us = Random_pm(16), os = Random_pm(16);
			// Each salt has 16 random bytes. The first 8 validate the password and the last 8 make
			// the key that wraps the file key. /U is the 32-byte hash plus the salt, 48 bytes in
			// total.
			_u_pm = Concat_pm(Hash_pm(up, Take_pm(us, 8), new byte[0]), us);
			_ue_pm = Aes_pm(Hash_pm(up, Skip8_pm(us), new byte[0]), _key_pm, CipherMode.CBC);
			// The owner hashes also mix in the 48-byte /U, so /O depends on /U.
			_o_pm = Concat_pm(Hash_pm(op, Take_pm(os, 8), _u_pm), os);
			_oe_pm = Aes_pm(Hash_pm(op, Skip8_pm(os), _u_pm), _key_pm, CipherMode.CBC);
			// /Perms is 16 bytes: /P widened to 8 bytes with the upper 4 set to 0xFF, then four
			// fixed marker bytes, then 4 random bytes. These are encrypted as one AES-ECB block
			// under the file key.
			byte[] perms = Concat_pm(BitConverter.GetBytes((long)_p_pm | unchecked((long)0xFFFFFFFF00000000)), Encoding.ASCII.GetBytes("Tadb"), Random_pm(4));
			_perms_pm = Aes_pm(_key_pm, perms, CipherMode.ECB);
		}

		static byte[] Utf8_pm(string password)
		{
			byte[] b = Encoding.UTF8.GetBytes(password ?? string.Empty);
			// Passwords longer than 127 UTF-8 bytes are cut to their first 127 bytes.
			return b.Length > 127 ? Take_pm(b, 127) : b;
		}

		static byte[] Random_pm(int n)
		{
			byte[] b = new byte[n];
			// The generator is shared by all instances, so every call takes the lock.
			lock (_rng_pm) _rng_pm.GetBytes(b);
			return b;
		}

		static byte[] Concat_pm(params byte[][] parts)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			foreach (byte[] b in parts) ms.Write(b, 0, b.Length);
			return ms.ToArray();
		}

		static byte[] Skip8_pm(byte[] b)
		{
			byte[] r = new byte[b.Length - 8];
			Array.Copy(b, 8, r, 0, r.Length);
			return r;
		}

		/// <summary>AES without padding, zero IV (the key wrapping of /UE /OE /Perms and the rounds of the hash).</summary>
		static byte[] Aes_pm(byte[] key, byte[] data, CipherMode mode, byte[] iv = null)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Mode = mode;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				// A zero IV unless one is passed in. Callers must pass data whose length is a
				// multiple of 16, because padding is off.
				aes.IV = iv ?? new byte[16];
				using (ICryptoTransform t = aes.CreateEncryptor())
					return t.TransformFinalBlock(data, 0, data.Length);
			}
		}

		/// <summary>Algorithm 2.B: SHA-256, then rounds of AES-128 and SHA-256/384/512 until the last byte allows a stop.</summary>
		static byte[] Hash_pm(byte[] password, byte[] salt, byte[] udata)
		{
			byte[] k;
			using (SHA256 sha = SHA256.Create()) k = sha.ComputeHash(Concat_pm(password, salt, udata));
			for (int round = 0; ; round++)
			{
				// Each round encrypts password, K and udata repeated 64 times. Because the block
				// is repeated 64 times, its length is always a multiple of 16, as unpadded CBC
				// requires.
				byte[] k1 = Concat_pm(password, k, udata), seq = new byte[k1.Length * 64];
				for (int i = 0; i < 64; i++) Array.Copy(k1, 0, seq, i * k1.Length, k1.Length);
				// The AES key is the first 16 bytes of K and the IV is the next 16, so K always
				// needs at least 32 bytes. Every hash used here gives that.
				byte[] e = Aes_pm(Take_pm(k, 16), seq, CipherMode.CBC, Skip16_pm(k));
				int sum = 0;
				for (int i = 0; i < 16; i++) sum += e[i];
				// The sum of the first 16 encrypted bytes, taken mod 3, picks the next hash: 0
				// gives SHA-256, 1 gives SHA-384 and 2 gives SHA-512.
				using (HashAlgorithm h = sum % 3 == 0 ? (HashAlgorithm)SHA256.Create() : sum % 3 == 1 ? (HashAlgorithm)SHA384.Create() : SHA512.Create())
					k = h.ComputeHash(e);
				// At least 64 rounds run. After that, the loop stops once the last byte of E is no
				// greater than the 1-based round count minus 32. For example, at round 64 it stops
				// if that byte is 32 or less.
				if (round >= 63 && e[e.Length - 1] <= round + 1 - 32)
					return Take_pm(k, 32);
			}
		}

		static byte[] Skip16_pm(byte[] b)
		{
			byte[] r = new byte[16];
			Array.Copy(b, 16, r, 0, 16);
			return r;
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
				// On pass i every key byte is XORed with i, so pass 1 uses key^1 and pass 19 uses
				// key^19.
				for (int j = 0; j < k.Length; j++) k[j] = (byte)(key[j] ^ i);
				data = Rc4_pm(k, data, data.Length);
			}
			return data;
		}

		/// <summary>Algorithm 1: the key of one object.</summary>
		internal void GenerateObjKey_gm(int obj, int gen)
		{
			if (_revision_pm == 6)
			{
				_objKey_pm = _key_pm;
				return;
			}
			// Hashes the file key with the low 3 bytes of the object number and the low 2 bytes of
			// the generation. For revision 4 (AES) it also adds the four-byte "sAlT" suffix.
			byte[] h = Md5_pm(_key_pm, new byte[] { (byte)obj, (byte)(obj >> 8), (byte)(obj >> 16), (byte)gen, (byte)(gen >> 8) },
				_revision_pm == 4 ? Encoding.ASCII.GetBytes("sAlT") : new byte[0]);
			// The key length is the file key length plus 5, capped at 16: 10 bytes for a 5-byte
			// key and 16 for a 16-byte key.
			_objKey_pm = Take_pm(h, Math.Min(_key_pm.Length + 5, 16));
		}

		/// <summary>RC4, or AES-CBC with PKCS#5 padding and the random IV in front.</summary>
		internal byte[] Encrypt_gm(byte[] buf, int len)
		{
			// Revisions 2 and 3 encrypt in place length for length, without an IV.
			if (_revision_pm < 4)
				return Rc4_pm(_objKey_pm, buf, len);
			using (Aes aes = Aes.Create())
			{
				aes.Key = _objKey_pm;
				// A new random IV for every call. It is put in front of the ciphertext so the
				// reader can find it.
				aes.GenerateIV();
				using (ICryptoTransform t = aes.CreateEncryptor())
					return Concat_pm(aes.IV, t.TransformFinalBlock(buf, 0, len));
			}
		}

		internal int GetCliperDataSize_gm(int len)
		{
			// For AES the size is the 16-byte IV plus the padded length, and a full block of
			// padding is added when len is already a multiple of 16. For example, len 20 gives 16
			// + 32 = 48, and len 32 gives 16 + 48 = 64.
			return _revision_pm < 4 ? len : 16 + (len / 16 + 1) * 16;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// /V is 1, 2, 4 or 5 for revisions 2, 3, 4 and 6. /Length is the key size in bits: 40,
			// 128 or 256.
			bs.Write_gm(string.Format("<</Filter /Standard /V {0} /R {1} /Length {2} /P {3} /O <", _revision_pm == 6 ? 5 : _revision_pm == 4 ? 4 : _revision_pm - 1, _revision_pm, _key_pm.Length * 8, _p_pm));
			bs.WriteHex_gm(_o_pm);
			bs.Write_gm("> /U <");
			bs.WriteHex_gm(_u_pm);
			bs.Write_gm(">");
			if (_revision_pm >= 4)
				bs.Write_gm(string.Format(" /CF <</StdCF <</CFM /AESV{0} /AuthEvent /DocOpen /Length {1}>>>> /StmF /StdCF /StrF /StdCF", _revision_pm == 4 ? 2 : 3, _key_pm.Length));
			if (_revision_pm == 6)
			{
				bs.Write_gm(" /OE <");
				bs.WriteHex_gm(_oe_pm);
				bs.Write_gm("> /UE <");
				bs.WriteHex_gm(_ue_pm);
				bs.Write_gm("> /Perms <");
				bs.WriteHex_gm(_perms_pm);
				bs.Write_gm(">");
			}
			bs.Write13_gm(">>");
			bs.Write13_gm("endobj");
		}
	}
}
