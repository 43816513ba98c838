/*
 * Copies a shape control's colors, line settings and style into a holder that can be compared by
 * value.
 */
namespace DataReports
{
    internal class ShapeData
	{
		internal System.Drawing.Color BackColor;
		internal System.Drawing.Color LineColor;
		internal LineStyle LineStyle;
		internal float LineWeight;
		internal ShapeStyle ShapeStyle;
		
		internal ShapeData(ref obtaDexShape e)
		{
			this.BackColor = e.BackColor;
			this.LineColor = e.LineColor;
			this.LineStyle = e.LineStyle;
			this.LineWeight = e.LineWeight;
			this.ShapeStyle = e.Style;
		}

		/// <summary>
		/// The same instance is equal without reading fields; otherwise all five values must match.
		/// </summary>
		internal static bool IsEqual(ShapeData obj1, ShapeData obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}

			if (obj1.BackColor == obj2.BackColor && obj1.LineColor == obj2.LineColor
				&& obj1.LineStyle == obj2.LineStyle && obj1.LineWeight == obj2.LineWeight 
				&& obj1.ShapeStyle == obj2.ShapeStyle)
			{
				return true;
			}

			return false;
		}
	}
}
