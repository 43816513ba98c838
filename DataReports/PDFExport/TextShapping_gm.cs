using System;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Arabic shaping for right-to-left text: letters become their joined presentation forms
	/// through the engine's ArabicShaping.
	/// </summary>
	internal class TextShapping_gm : IDisposable
	{
		internal static string Shape_gm(string text)
		{
			ArabicShaping shaping = new ArabicShaping(ArabicShaping.LETTERS_SHAPE);
			string shaped = shaping.shape(text);
			return shaping.Error ? text : shaped;
		}

		public void Dispose()
		{
		}
	}
}
