namespace DataReports.PDFExport
{
	/// <summary>
	/// Destination.
	/// </summary>
	/// <remarks>Destinations in PDF. </remarks>
	public class Destination
	{
		/// <summary>
		/// A target page plus a view mode. Each SetFit method sets the mode and zeroes the
		/// coordinates that mode does not use, so no values carry over from an earlier mode. The
		/// property setters change only their own value and never the mode.
		/// </summary>
		private PDFPage _page_pm;
		private float _top_pm;
		private float _left_pm;
		private float _zoom_pm;
		private float _bottom_pm;
		private float _right_pm;
		private PdfDestinationType _destType_pm ;

		/// <summary>
		/// Page stays null, so ToPdf_gm writes "[]" until a page is set.
		/// </summary>
		internal Destination()
		{
		}

		/// <summary>
		/// Initializes a new instance of the Destination class that displays the specified page, 
		/// magnified just enough to fit its entire contents within the window both horizontally and vertically.
		/// </summary>
		/// <param name="page"> Page </param>
		public Destination(PDFPage page)
		{
			this.SetFit(page);
		}

		/// <summary>
		/// Initializes a new instance of the Destination class that displays the specified page, 
		/// with the coordinates (left, top) positioned at the upper-left corner of the window and the 
		/// current magnification kept.
		/// </summary>
		/// <param name="page"> Page </param>
		/// <param name="top"> Top </param>
		/// <param name="left"> Left</param>
		public Destination(PDFPage page, float top, float left)
		{
			// Parameter order is top, then left. SetFitXYZ takes left, then top.
			_page_pm = page;
			_top_pm = top;
			_left_pm = left;
			// A zoom of 0 is written as 0, which PDF reads as keeping the current magnification.
			_zoom_pm = 0;
			_destType_pm = PdfDestinationType.XYZ;
		}

		/// <summary>
		/// Initializes a new instance of the Destination class that displays the specified page, 
		/// with the coordinates left,top positioned at the upper-left corner of the window and the 
		/// contents of the page magnified by the factor zoom.
		/// </summary>
		/// <param name="page"> Page </param>
		/// <param name="top"> Top </param>
		/// <param name="left"> Left</param>
		/// <param name="zoom"> zoom</param>
		public Destination(PDFPage page, float top, float left,float zoom)
		{
			_page_pm = page;
			_top_pm = top;
			_left_pm = left;
			_zoom_pm = zoom;
			_destType_pm = PdfDestinationType.XYZ;
		}

		/// <summary>
		/// if NULL, the destination is not a valid page in the document.
		/// </summary>
		public PDFPage Page
		{
			get
			{
				return _page_pm;
			}
			set
			{
				_page_pm = value;
			}
		}
		
		/// <summary>
		/// Get or set the top offset.
		/// </summary>
		public float Top
		{
			get
			{
				return _top_pm;
			}
			set
			{
				_top_pm = value;
			}
		}

		/// <summary>
		/// Get or set the left offset.
		/// </summary>
		public float Left
		{
			get
			{
				return _left_pm;
			}
			set
			{
				_left_pm = value;
			}
		}

		/// <summary>
		/// Get or set the zoom factor in percent (100 = 100%).
		/// </summary>
		public float Zoom
		{
			get
			{
				return _zoom_pm;
			}
			set
			{
				_zoom_pm = value;
			}
		}

		public float Bottom
		{
			get
			{
				return _bottom_pm;
			}
			set
			{
				_bottom_pm = value;
			}
		}
		
		public float Right
		{
			get
			{
				return _right_pm;
			}
			set
			{
				_right_pm = value;
			}
		}

		/// <summary>
		/// Get destination type.
		/// </summary>
		public PdfDestinationType DestinationType
		{
			get
			{
				return _destType_pm;
			}
		}

		/// <summary>
		/// Sets the destination to display the specified page, 
		/// with the coordinates left,top positioned at the upper-left corner of the window and the 
		/// contents of the page magnified by the factor zoom.
		/// </summary>
		/// <param name="page"> page </param>
		/// <param name="left"> left </param>
		/// <param name="top"> top</param>
		/// <param name="zoom"> page content zoom</param>
		public void SetFitXYZ(PDFPage page,float left, float top, float zoom)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.XYZ;
			_left_pm = left;
			_bottom_pm = 0;
			_right_pm = 0;
			_top_pm = top;
			_zoom_pm = zoom;
		}

		/// <summary>
		/// Sets the destination to display the specified page, 
		/// magnified just enough to fit its entire contents within the window both horizontally and vertically.
		/// </summary>
		/// <param name="page"> page </param>
		public void SetFit(PDFPage page)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.Fit;
			_left_pm = 0f;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = 0f;
			_zoom_pm = 0f;
		}

		/// <summary>
		/// Sets the destination to display the specified page, 
		/// with the vertical coordinate top positioned at the top edge of the window and the 
		/// contents of the page magnified just enough to fit the entire width of the page within the window.
		/// </summary>
		/// <param name="page"> page </param>
		/// <param name="top"> top offset</param>		
		public void SetFitH(PDFPage page, float top)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitH;
			_left_pm = 0f;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = top;
			_zoom_pm = 0f;
		}
		
		/// <summary>
		/// Sets the destination to display the specified page, 
		/// with the horizontal coordinate left positioned at the left edge of the window and the 
		/// contents of the page magnified just enough to fit the entire height of the page within the window.
		/// </summary>
		/// <param name="page"> page </param>
		/// <param name="left"> left offset </param>
		public void SetFitV(PDFPage page,  float left)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitV;
			_left_pm = left;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = 0f;
			_zoom_pm = 0f;
		}
		
		/// <summary>
		/// Sets the destination to display the specified page, 
		/// magnified just enough to fit the entire rectangle specified by the coordinates left, bottom, right, and top
		/// entirely within the window both horizontally and vertically. 
		/// </summary>
		/// <param name="page"> page </param>
		/// <param name="left"> left offset </param>
		/// <param name="bottom"> bottom offset</param>		
		/// <param name="right"> right offset </param>
		/// <param name="top"> top offset</param>
		public void SetFitR(PDFPage page, float left, float bottom, float right, float top)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitR;
			_left_pm = left;
			_bottom_pm = bottom;
			_right_pm = right;
			_top_pm = top;
			_zoom_pm = 0f;
		}
		
		/// <summary>
		/// Sets the destination to display the specified page, 
		/// magnified just enough to fit its bounding box entirely within the window both horizontally and vertically.
		/// </summary>
		/// <param name="page"> page</param>
		public void SetFitB(PDFPage page)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitB;
			_left_pm = 0f;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = 0f;
			_zoom_pm = 0f;
		}
		
		/// <summary>
		/// Sets the destination to display the specified page,
		/// with the vertical coordinate top positioned at the top edge of the window and the 
		/// contents of the page magnified just enough to fit the entire width of its bounding box within the window.
		/// </summary>
		/// <param name="page"> page</param>
		/// <param name="top"> top offset</param>
		public void SetFitBH(PDFPage page, float top)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitBH;
			_left_pm = 0f;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = top;
			_zoom_pm = 0f;
		}
		
		/// <summary>
		/// Sets the destination to display the specified page, 
		/// with the horizontal coordinate left positioned at the left edge of the window and the contents 
		/// of the page magnified just enough to fit the entire height of its bounding box within the window.
		/// </summary>
		/// <param name="page">page</param>
		/// <param name="left">left offset</param>
		public void SetFitBV(PDFPage page, float left)
		{
			_page_pm = page;
			_destType_pm = PdfDestinationType.FitBV;
			_left_pm = left;
			_bottom_pm = 0f;
			_right_pm = 0f;
			_top_pm = 0f;
			_zoom_pm = 0f;
		}

		internal string ToPdf_gm()
		{
			// Without a page there is nothing to reference, so an empty array is written.
			if(_page_pm == null)
			{
				return "[]";
			}
			// PDF y values grow upward, so Top goes through the page's InvertY before output. Left
			// and Right are written unchanged. The page needs its object number by now, since it
			// is written as the "n 0 R" reference.
			float invertTop = _page_pm.InvertY(_top_pm);
			if (_destType_pm == PdfDestinationType.XYZ) 
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /XYZ {1} {2} {3} ]",
					_page_pm.objIndex_gm, _left_pm, invertTop, _zoom_pm/100);
			else if (_destType_pm == PdfDestinationType.Fit)
				return string.Format("[ {0} 0 R /Fit ]",
					_page_pm.objIndex_gm);
			else if (_destType_pm == PdfDestinationType.FitH)
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /FitH {1}]",
					_page_pm.objIndex_gm, invertTop);
			else if (_destType_pm == PdfDestinationType.FitV)
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /FitV {1}]",
					_page_pm.objIndex_gm, _left_pm);
			else if (_destType_pm == PdfDestinationType.FitR)
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /FitR {1} {2} {3} {4}]",
					_page_pm.objIndex_gm, _left_pm, _page_pm.InvertY(_bottom_pm),
					_right_pm, invertTop);
			else if (_destType_pm == PdfDestinationType.FitB)
				return string.Format("[ {0} 0 R /FitB]", 
					_page_pm.objIndex_gm);
			else if (_destType_pm == PdfDestinationType.FitBH)
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /FitBH {1}]",
					_page_pm.objIndex_gm, invertTop);
			else if (_destType_pm == PdfDestinationType.FitBV)
				return string.Format(Helper_gm.InvariantCulture, "[ {0} 0 R /FitBV {1}]",
					_page_pm.objIndex_gm, _left_pm);
			// A type not listed here yields an empty string, not "[]".
			return string.Empty;
		}
	}

}
