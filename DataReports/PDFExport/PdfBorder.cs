/*
 * Holds the line width, color and style used to draw a border. The parameterless constructor gives
 * a width of 1, black and solid lines. The other constructor and the setters store the given
 * values as they are, without any range or null checks.
 */
using DataReports.PDFExport;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>
	/// 定义外观的边框
	/// </summary>
	public class PdfBorder
	{
		private float _linewidth_pm ;
		private PDFColor _linecolor_pm ;
		private LineStyle _linestyle_pm ;
		/// <summary>
		/// 构建PdfBorder类的新实例
		/// </summary>
		public PdfBorder()
		{
			
			_linewidth_pm = 1 ;
			_linecolor_pm = PDFColor.Black ;
			_linestyle_pm = LineStyle.Solid ;
		}
		
		/// <summary>
		/// 构建PdfBorder类的新实例
		/// </summary>
		/// <param name="linewidth">线宽</param>
		/// <param name="linecolor">线条颜色</param>
		/// <param name="linestyle">线型</param>
		public PdfBorder(float linewidth , PDFColor linecolor , LineStyle linestyle)
		{
			_linewidth_pm = linewidth ;
			_linecolor_pm = linecolor ;
			_linestyle_pm = linestyle ;
		}
		
		/// <summary>
		/// 边框的线宽
		/// </summary>
		public float LineWidth
		{
			get
			{
				return _linewidth_pm ;
			}
			set
			{
				// Zero or negative widths are stored unchanged.
				_linewidth_pm = value ;
			}
		}
		
		/// <summary>
		/// 边框的颜色
		/// </summary>
		public PDFColor LineColor
		{
			get
			{
				return _linecolor_pm ;
			}
			set
			{
				_linecolor_pm = value ;
			}
		}
		
		/// <summary>
		/// 描边线条样式
		/// </summary>
		public LineStyle LineStyle
		{
			get
			{
				return _linestyle_pm ;
			}
			set
			{
				_linestyle_pm = value ;
			}
		}
	}
}
