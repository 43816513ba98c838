/*
 * Models direct PDF values (names, strings, numbers, references, arrays and dictionaries) that
 * serialise themselves into a BufferStream_gm through ToPdf_gm. Arrays and dictionaries recurse
 * into their items, passing the same stream and encryptor down, and Clone_gm makes deep copies the
 * same way. Of these types, only strings use the encryptor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DataReports.PDFExport.Element
{
	/// <summary>A direct PDF value written inside an object.</summary>
	public abstract class PdfData
	{
		internal abstract PdfDataType_gm DataType_gm { get; }
		internal abstract void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc);
		internal abstract PdfData Clone_gm();

		public override string ToString()
		{
			// Renders without encryption into a memory buffer and reads the bytes back as
			// Windows-1252 text.
			OutputBytes_gm ob = new OutputBytes_gm();
			BufferStream_gm bs = ob;
			Encryptor_gm enc = null;
			ToPdf_gm(ref bs, ref enc);
			return Encoding.GetEncoding(1252).GetString(ob.Data_gm, 0, (int)ob.Size_gm);
		}
	}

	/// <summary>/Name; characters outside ! to ~ and delimiters are written as #xx.</summary>
	public class PdfName : PdfData
	{
		internal string Value_gm;
		public PdfName(string name) { Value_gm = name; }
		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.Name;
		internal override PdfData Clone_gm() => new PdfName(Value_gm);
		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc)
		{
			bs.Write_gm("/");
			// Bytes are checked after UTF-8 encoding, so "A B" becomes /A#20B and é becomes
			// /#C3#A9.
			foreach (byte b in Encoding.UTF8.GetBytes(Value_gm))
			{
				if (b < 0x21 || b > 0x7E || "#()<>[]{}/%".IndexOf((char)b) >= 0)
					bs.Write_gm("#" + b.ToString("X2"));
				else
					bs.Write_gm(b);
			}
		}
	}

	/// <summary>(text) for Latin-1 text, UTF-16BE with a byte order mark otherwise; encrypted strings go out as hex.</summary>
	public class PdfString : PdfData
	{
		internal string Value_gm;
		/// <summary>
		/// A null value is stored as empty, so writing it gives ().
		/// </summary>
		public PdfString(string value) { Value_gm = value ?? string.Empty; }
		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.String;
		internal override PdfData Clone_gm() => new PdfString(Value_gm);
		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc)
		{
			WriteString_gm(bs, Value_gm, enc);
		}

		internal static byte[] GetBytes_gm(string text)
		{
			// A single character above 0xFF switches the whole string to UTF-16BE. Otherwise each
			// character is kept as its single Latin-1 byte, e.g. "Ab" gives 41 62, while "Ω" gives
			// FE FF 03 A9.
			foreach (char c in text)
			{
				if (c > 0xFF)
				{
					byte[] u = Encoding.BigEndianUnicode.GetBytes(text);
					byte[] r = new byte[u.Length + 2];
					r[0] = 0xFE; r[1] = 0xFF;
					Array.Copy(u, 0, r, 2, u.Length);
					return r;
				}
			}
			byte[] l = new byte[text.Length];
			for (int i = 0; i < text.Length; i++) l[i] = (byte)text[i];
			return l;
		}

		/// <summary>Writes a text string, encrypted with the current object key when an encryptor is given.</summary>
		internal static void WriteString_gm(BufferStream_gm bs, string text, Encryptor_gm enc)
		{
			byte[] b = GetBytes_gm(text ?? string.Empty);
			// Encrypted bytes can take any value, so they are written as hex between angle
			// brackets instead of being escaped.
			if (enc != null)
			{
				bs.Write_gm("<");
				bs.WriteHex_gm(enc.Encrypt_gm(b, b.Length));
				bs.Write_gm(">");
				return;
			}
			bs.Write_gm("(");
			foreach (byte c in b)
			{
				// Parentheses and backslashes get a leading backslash, so "a(b" is written (a\(b),
				// and CR and LF become \r and \n.
				if (c == '(' || c == ')' || c == '\\') bs.Write_gm((byte)'\\');
				if (c == 13) { bs.Write_gm("\\r"); continue; }
				if (c == 10) { bs.Write_gm("\\n"); continue; }
				bs.Write_gm(c);
			}
			bs.Write_gm(")");
		}
	}

	public class PdfNumber : PdfData
	{
		internal string Value_gm;
		public PdfNumber(string value) { Value_gm = value; }
		/// <summary>
		/// The float constructor stores Converter_gm's text once, and ToPdf_gm writes Value_gm
		/// exactly as stored.
		/// </summary>
		public PdfNumber(float value) { Value_gm = Converter_gm.ToString_gm(value); }
		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.Number;
		internal override PdfData Clone_gm() => new PdfNumber(Value_gm);
		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc) { bs.Write_gm(Value_gm); }
	}

	/// <summary>n g R</summary>
	public class ObjectRef_gm : PdfData
	{
		internal int obj_gm, gen_gm;
		public ObjectRef_gm(int obj, int gen) { obj_gm = obj; gen_gm = gen; }
		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.Ref;
		internal override PdfData Clone_gm() => new ObjectRef_gm(obj_gm, gen_gm);
		/// <summary>
		/// Object 12, generation 0, is written as "12 0 R".
		/// </summary>
		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc) { bs.Write_gm(string.Format("{0} {1} R", obj_gm, gen_gm)); }
	}

	public class PdfArray : PdfData
	{
		internal List<PdfData> items_gm = new List<PdfData>();
		public void Add(PdfData item) { items_gm.Add(item); }
		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.Array;
		internal override PdfData Clone_gm()
		{
			PdfArray a = new PdfArray();
			foreach (PdfData d in items_gm) a.Add(d.Clone_gm());
			return a;
		}
		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc)
		{
			bs.Write_gm("[");
			for (int i = 0; i < items_gm.Count; i++)
			{
				// The separator goes only between items, so an empty array writes [].
				if (i > 0) bs.Write32_gm();
				items_gm[i].ToPdf_gm(ref bs, ref enc);
			}
			bs.Write_gm("]");
		}
	}

	/// <summary>&lt;&lt; /Key value ... &gt;&gt; in insertion order.</summary>
	public class PdfDictionary : PdfData
	{
		List<KeyValuePair<string, PdfData>> _items_pm = new List<KeyValuePair<string, PdfData>>();

		public void AddOrUpdate(string key, PdfData value)
		{
			// Keys match case-sensitively. Replacing a key keeps its original position, so output
			// follows first-insertion order.
			int i = _items_pm.FindIndex(p => p.Key == key);
			if (i >= 0) _items_pm[i] = new KeyValuePair<string, PdfData>(key, value);
			else _items_pm.Add(new KeyValuePair<string, PdfData>(key, value));
		}

		public PdfData this[string key]
		{
			get
			{
				int i = _items_pm.FindIndex(p => p.Key == key);
				return i >= 0 ? _items_pm[i].Value : null;
			}
		}

		internal override PdfDataType_gm DataType_gm => PdfDataType_gm.Dictionary;

		internal override PdfData Clone_gm()
		{
			PdfDictionary d = new PdfDictionary();
			// Each value is cloned recursively, so the copy shares no arrays or dictionaries with
			// the original.
			foreach (var p in _items_pm) d.AddOrUpdate(p.Key, p.Value.Clone_gm());
			return d;
		}

		internal override void ToPdf_gm(ref BufferStream_gm bs, ref Encryptor_gm enc)
		{
			bs.Write13_gm("<<");
			foreach (var p in _items_pm)
			{
				// Keys go through PdfName, so they get the same #xx escaping as name values.
				new PdfName(p.Key).ToPdf_gm(ref bs, ref enc);
				bs.Write32_gm();
				p.Value.ToPdf_gm(ref bs, ref enc);
				bs.Write13_gm();
			}
			bs.Write13_gm(">>");
		}
	}
}
