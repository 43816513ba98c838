/*
 * Stores a line's two end points with an IsNew flag that marks instances safe to change in place.
 * SetY shifts both Y values: on data not marked new it first swaps the caller's variable for a
 * shifted copy, and later calls shift that copy directly. The Clone overloads always produce fresh
 * copies, the second shifting both X values.
 */
namespace DataReports
{
	internal class LineBaseData
	{	
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;
		internal bool IsNew;

		internal LineBaseData(float x1_pm, float y1_pm, float x2_pm, float y2_pm, bool isnew_pm)
		{
			this.X1 = x1_pm;
			this.Y1 = y1_pm;
			this.X2 = x2_pm;
			this.Y2 = y2_pm;
			this.IsNew = isnew_pm;
		}

		internal LineBaseData(ref LineBaseData e, float dY_pm, bool isnew_pm)
		{
			this.X1 = e.X1;
			this.Y1 = e.Y1 + dY_pm;
			this.X2 = e.X2;
			this.Y2 = e.Y2 + dY_pm;
			this.IsNew = isnew_pm;
		}

		internal LineBaseData(ref obtaDexLine e, bool isnew_pm)
		{
			this.X1 = e.X1;
			this.Y1 = e.Y1;
			this.X2 = e.X2;
			this.Y2 = e.Y2;
			this.IsNew = isnew_pm;
		}

		internal static void SetY(ref LineBaseData e, float dy_pm)
		{
			if (!e.IsNew)
			{
				e = new LineBaseData(ref e, dy_pm, true);
			}
			else
			{
				e.Y1 += dy_pm;
				e.Y2 += dy_pm;
			}
		}
		
		internal static LineBaseData Clone(ref LineBaseData linebasedata_pm)
		{
			return new LineBaseData(linebasedata_pm.X1, linebasedata_pm.Y1, linebasedata_pm.X2, linebasedata_pm.Y2, true);
		}
		
		internal static LineBaseData Clone(ref LineBaseData linebasedata_pm, float delX_pm, bool isNew_pm)
		{
			return new LineBaseData(linebasedata_pm.X1+delX_pm, linebasedata_pm.Y1, linebasedata_pm.X2+delX_pm, linebasedata_pm.Y2, isNew_pm);
		}
	}
}
