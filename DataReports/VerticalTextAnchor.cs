namespace DataReports
{
	/// <summary>
	/// VML v-text-anchor values; the lower-case names are written into the style as they are.
	/// </summary>
	internal enum VerticalTextAnchor
	{
		top,
		middle,
		bottom
	}
}
