/*
 * Copies a line control's style, color and weight into a plain holder.
 */
namespace DataReports
{
	internal class LineData
	{
		internal System.Drawing.Color LineColor;
		internal LineStyle LineStyle;
		internal float LineWeight;
		internal LineData(ref obtaDexLine e)
		{
			this.LineStyle = e.LineStyle;
			this.LineColor = e.LineColor;
			this.LineWeight = e.LineWeight;
		}
	}
}
