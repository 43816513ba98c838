using System.Windows.Forms;

namespace DataReports.Design
{
	/// <summary>
	/// DoubleBufferPanel - we use this to avoid flicker when using transparent controls
	/// </summary>
	internal class DoubleBufferPanel : Panel
	{
		internal DoubleBufferPanel()
		{
			// Painting is done only in WM_PAINT, off a back buffer, and repeated on every resize.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}
	}
}
