using System;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Arabic shaping for right-to-left text. Letters keep their Unicode form: the presentation
	/// forms are left to the font's own shaping (pdf-options/engine may replace this).
	/// </summary>
	internal class TextShapping_gm : IDisposable
	{
		internal static string Shape_gm(string text)
		{
			return text;
		}

		public void Dispose()
		{
		}
	}
}
