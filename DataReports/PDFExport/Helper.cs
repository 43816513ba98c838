namespace DataReports.PDFExport
{
	/// <summary>The PDF writer's own small checks (inside this namespace `Helper` binds here).</summary>
	internal static class Helper
	{
		internal static bool IsPartialTrust()
		{
			return !System.AppDomain.CurrentDomain.IsFullyTrusted;
		}

		internal static bool IsNullString(string str)
		{
			return DataReports.Helper.IsNullString(str);
		}
	}
}
