/*
 * Converts report settings into PDF drawing values. A ContentAlignment, the right-to-left flag and
 * a text angle are reduced to a single horizontal TextAlignment, and a report line style is mapped
 * to the PDF line style. At 0 and 180 degrees the horizontal part of the alignment decides the
 * result. At 90 and 270 degrees the vertical part decides it.
 */
using DataReports.PDFExport;
using DataReports.Design.UIElement;
using DataReports.DataSource;
using System.Drawing;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Summary for DRGraphicElement.
	/// </summary>
	internal class DRGraphicElement
	{
		#region Process Right Angle Process Functions

		/// <summary>
		/// The common text alignment convert functions through the angle  
		/// </summary>
		internal static TextAlignment ConvertAlignment(System.Drawing.ContentAlignment align_pm, bool isRightToLeft_pm, Angle angle)
		{
			// Only at this angle, and in the fallback at the end, does right-to-left mirror Left
			// and Right. Center is never mirrored.
			if (angle == Angle.Angle0)
			{
				#region Angle is 0
				if (align_pm == System.Drawing.ContentAlignment.TopLeft ||
					align_pm == System.Drawing.ContentAlignment.MiddleLeft ||
					align_pm == System.Drawing.ContentAlignment.BottomLeft)
				{
					if (!isRightToLeft_pm)
					{
						return TextAlignment.Left;
					}
					else
					{
                        return TextAlignment.Right;
					}
				}
				else if (align_pm == System.Drawing.ContentAlignment.TopCenter ||
					align_pm == System.Drawing.ContentAlignment.MiddleCenter ||
					align_pm == System.Drawing.ContentAlignment.BottomCenter)
				{
					return TextAlignment.Center;
				}
				else
				{
					// This branch covers the Right alignments, and also any value not tested
					// above.
					if (!isRightToLeft_pm)
					{
						return TextAlignment.Right;
					}
					else
					{
						return TextAlignment.Left;
					}
				}
				#endregion
			}
			else if (angle == Angle.Angle90)
			{
				#region Angle is 90
				// At 90 degrees, Top maps to Right, Middle to Center and every other value to
				// Left. The right-to-left flag is ignored.
				if (align_pm == System.Drawing.ContentAlignment.TopLeft ||
					align_pm == System.Drawing.ContentAlignment.TopCenter ||
					align_pm == System.Drawing.ContentAlignment.TopRight)
				{
					return TextAlignment.Right;
				}
				else if (align_pm == System.Drawing.ContentAlignment.MiddleLeft ||
					align_pm == System.Drawing.ContentAlignment.MiddleCenter ||
					align_pm == System.Drawing.ContentAlignment.MiddleRight)
				{
					return TextAlignment.Center;
				}
				else
				{
					return TextAlignment.Left;
				}
				#endregion
			}
			else if (angle == Angle.Angle180)
			{
				#region Angle is 180
				// At 180 degrees, the horizontal alignment is reversed: Left alignments give
				// Right, and everything not Left or Center gives Left.
				if (align_pm == System.Drawing.ContentAlignment.TopLeft ||
					align_pm == System.Drawing.ContentAlignment.MiddleLeft ||
					align_pm == System.Drawing.ContentAlignment.BottomLeft)
				{
					return TextAlignment.Right;
				}
				else if (align_pm == System.Drawing.ContentAlignment.TopCenter ||
					align_pm == System.Drawing.ContentAlignment.MiddleCenter ||
					align_pm == System.Drawing.ContentAlignment.BottomCenter)
				{
					return TextAlignment.Center;
				}
				else
				{
					return TextAlignment.Left;
				}
				#endregion
			}
			else if (angle == Angle.Angle270)
			{
				#region Angle is 270
				// At 270 degrees, the 90 degree mapping is mirrored: Top gives Left and Bottom
				// gives Right.
				if (align_pm == System.Drawing.ContentAlignment.TopLeft ||
					align_pm == System.Drawing.ContentAlignment.TopCenter ||
					align_pm == System.Drawing.ContentAlignment.TopRight)
				{
					return TextAlignment.Left;
				}
				else if (align_pm == System.Drawing.ContentAlignment.MiddleLeft ||
					align_pm == System.Drawing.ContentAlignment.MiddleCenter ||
					align_pm == System.Drawing.ContentAlignment.MiddleRight)
				{
					return TextAlignment.Center;
				}
				else
				{
					return TextAlignment.Right;
				}
				#endregion
			}

			// Reached only for an angle outside the four tested values. It returns Right, or Left
			// when right-to-left.
			if (!isRightToLeft_pm)
			{
				return TextAlignment.Right;
			}
			else
			{
				return TextAlignment.Left;
			}
		}

		#endregion

		/// <summary>
		/// Solid and Dot map to their PDF counterparts. Every other report line style becomes Dash.
		/// </summary>
		internal static LineStyle ConvertLineStyle(DataReports.LineStyle linestyle_pm)
		{
			if (linestyle_pm == DataReports.LineStyle.Solid)
			{
				return LineStyle.Solid;
			}
			else if (linestyle_pm == DataReports.LineStyle.Dot)
			{
				return LineStyle.Dot;
			}
			else
			{
				return LineStyle.Dash;
			}
		}
	}
}
