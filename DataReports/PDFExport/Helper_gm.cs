/*
 * Holds small static helpers for the PDF writer: ordinal string tests, XML escaping, reading a URL
 * into memory, base-36 time stamps and splitting text into lines. The helpers keep no state; the
 * only shared value is the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace DataReports.PDFExport
{
	internal static class Helper_gm
	{
		internal static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;

		internal static bool IsNullString_gm(string str)
		{
			return str == null || str.Length == 0;
		}

		internal static bool strCompare_gm(string a, string b, bool ignoreCase)
		{
			// The comparison is ordinal, so the result does not depend on the current culture;
			// only the ignoreCase flag changes it.
			return string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
		}

		internal static string EscapeXml_gm(string text)
		{
			return System.Security.SecurityElement.Escape(text);
		}

		internal static Stream GetResponseStream_gm(Uri url)
		{
			// The response is copied so the connection can close before the image is decoded.
			using (WebResponse resp = WebRequest.Create(url).GetResponse())
			using (Stream s = resp.GetResponseStream())
			{
				MemoryStream ms = new MemoryStream();
				s.CopyTo(ms);
				// CopyTo leaves the position at the end of the stream, so it is rewound before the
				// stream is returned.
				ms.Position = 0;
				return ms;
			}
		}

		/// <summary>Ticks in base 36: unique names for objects of one export.</summary>
		internal static string GetTimeStamp_gm()
		{
			const string digits = "0123456789abcdefghijklmnopqrstuvwxyz";
			long t = DateTime.Now.Ticks;
			StringBuilder sb = new StringBuilder();
			// Digits are prepended, most significant first. For example t = 37 gives 37 % 36 = 1,
			// then 1 % 36 = 1, so the result is "11".
			while (t > 0) { sb.Insert(0, digits[(int)(t % 36)]); t /= 36; }
			return sb.ToString();
		}

		internal static byte[] GetUTF8Bytes_gm(ref string str)
		{
			return Encoding.UTF8.GetBytes(str);
		}

		internal static bool IsEOL_gm(byte b)
		{
			return b == 10 || b == 13;
		}

		internal static string[] SplitNewLine_gm(string text)
		{
			// CRLF pairs are turned into LF first, so that one break does not become two. For
			// example "a\r\nb\rc" splits into "a", "b" and "c".
			return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}
	}

	internal static class Constants_gm
	{
		internal const string EmptyString = "";
	}
}
