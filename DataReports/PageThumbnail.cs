/*
 * Lays out a vertical strip of page thumbnails for a Document and maps points to them. SetDocument
 * sizes the whole strip from the page count. SetPageRange turns a visible client rectangle into a
 * range of page numbers and lazily appends PageThumbnailItem entries, each with an image, bounds
 * and a centered label position, up to the last visible page. GetPageThumbnail hit-tests a point
 * against that range and can change the selection, raising SelectionChanged. Built thumbnails are
 * kept until the document changes or no document is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace DataReports
{
	public class PageThumbnail
	{
		#region Member Variables_pm
		private Margins _margin_pm;
		private ThumbnailGenerator _imageGenerator_pm;
		private Document _document_pm;
		private Font _txtfont_pm;
		private int _padding_pm;
		private StringFormat _strFormat_pm;
		private List<PageThumbnailItem> _thumbnailList_pm;
		private int _fromPageNo_pm;
		private int _toPageNo_pm;
		/// <summary>
		/// Starts at page 1; the setter raises SelectionChanged only when the value actually
		/// changes.
		/// </summary>
		private int _selectedPageNo_pm = 1;

		private EventHandler _selectionChanged_pm;

		private int _width_pm;
		private int _height_pm;
		#endregion

		#region Constructor
		public PageThumbnail()
		{
			_padding_pm = 4;
			_margin_pm = new Margins(50, 10, 50, 10);
			_imageGenerator_pm = new ThumbnailGenerator();
			_thumbnailList_pm = new List<PageThumbnailItem>();
			_txtfont_pm = new Font("Arial", 7f, FontStyle.Regular);

			_strFormat_pm = (StringFormat)StringFormat.GenericTypographic.Clone();
			_strFormat_pm.LineAlignment = StringAlignment.Near;
			_strFormat_pm.Alignment = StringAlignment.Near;
			_strFormat_pm.FormatFlags = StringFormatFlags.LineLimit;
		}
		#endregion
		#region Properties_pm

		public List<PageThumbnailItem> PageThumbnailList
		{
			get
			{
				return _thumbnailList_pm;
			}
		}

		public int SelectedPageNo
		{
			get
			{
				return _selectedPageNo_pm;
			}
			set
			{
				if (_selectedPageNo_pm != value)
				{
					_selectedPageNo_pm = value;
					if (_selectionChanged_pm != null)
						_selectionChanged_pm(this, new EventArgs());
				}
			}
		}
		public int FromPageNo
		{
			get
			{
				return _fromPageNo_pm;
			}
			set
			{
				_fromPageNo_pm = value;
			}
		}
		public int ToPageNo
		{
			get
			{
				return _toPageNo_pm;
			}
			set
			{
				_toPageNo_pm = value;
			}
		}
		public int Width
		{
			get
			{
				return _width_pm;
			}
			set
			{
				_width_pm = value;
			}
		}
		public int Height
		{
			get
			{
				return _height_pm;
			}
			set
			{
				_height_pm = value;
			}
		}

		public Margins Margin
		{
			get
			{
				return _margin_pm;
			}
			set
			{
				_margin_pm = value;
			}
		}

		public int Padding
		{
			get
			{
				return _padding_pm;
			}
			set
			{
				_padding_pm = value;
			}
		}

		public Font Font
		{
			get
			{
				return _txtfont_pm;
			}
			set
			{
				_txtfont_pm = value;
			}
		}
		#endregion

		#region Events_pm
		public event EventHandler SelectionChanged
		{
			add
			{
				_selectionChanged_pm += value;
			}
			remove
			{
				_selectionChanged_pm -= value;
			}
		}
		#endregion

		#region Methods_pm
		public PageThumbnailItem GetPageThumbnail(Point pt, Rectangle clientRectangle, bool setSelected)
		{
			// A point left of the left margin or right of the image column counts as no hit, and
			// the cached range and thumbnails are discarded.
			if (_document_pm == null || pt.X < _margin_pm.Left || pt.X > _margin_pm.Left + _padding_pm + _imageGenerator_pm.ImageWidth)
			{
				_fromPageNo_pm = -1;
				_toPageNo_pm = -1;
				_thumbnailList_pm.Clear();
				return null;
			}

			SetPageRange(clientRectangle);
			PageThumbnailItem item;
			for (int i = _fromPageNo_pm; i <= _toPageNo_pm; i++)
			{
				// The list index doubles as the page number, which is why SetPageRange fills the
				// list from index 0 through the last visible page.
				item = _thumbnailList_pm[i];
				if (item.PageBound.Contains(pt))
				{
					if (setSelected)
					{
						// The field is set directly, so the event fires even when the already
						// selected page is hit again.
						_selectedPageNo_pm = i;
						if (_selectionChanged_pm != null)
							_selectionChanged_pm(this, new EventArgs());
					}
					return item;
				}
			}
			return null;
		}

		private int GetThumbnailHeight_pm(int pageCount)
		{
			// One slot is image height plus top and bottom margins, two paddings and one text
			// line, times the count. With image height 100, margins 50 and 10, padding 4 and text
			// height 10, one slot is 178.
			return (int)((_imageGenerator_pm.ImageHeight +
				 _margin_pm.Top + _margin_pm.Bottom + _padding_pm * 2 +
				 _txtfont_pm.GetHeight()) * pageCount);
		}

		public void SetDocument(Document doc)
		{
			_thumbnailList_pm.Clear();

			_document_pm = doc;
			_imageGenerator_pm.Document = doc;

			if (_document_pm != null)
			{
				_width_pm = _imageGenerator_pm.ImageWidth +
					 (int)_margin_pm.Left + (int)_margin_pm.Right + _padding_pm * 2;
				_height_pm = GetThumbnailHeight_pm((int)_document_pm.MaxPages);
			}
			else
			{
				_fromPageNo_pm = -1;
				_toPageNo_pm = -1;
				_thumbnailList_pm.Clear();
				return;
			}
		}
		public void SetPageRange(Rectangle clientRectangle)
		{
			if (_document_pm == null)
			{
				_fromPageNo_pm = -1;
				_toPageNo_pm = -1;
				_thumbnailList_pm.Clear();
				return;
			}

			float pageHeight = GetThumbnailHeight_pm(1);

			// With a 178 slot, a rectangle spanning 400 to 800 gives floor(400/178) = 2 and
			// ceil(800/178) = 5, capped by MaxPages. The first page is never below 1.
			_fromPageNo_pm = (int)Math.Max(Math.Floor((double)(clientRectangle.Top) / pageHeight), 1);
			_toPageNo_pm = (int)Math.Min(Math.Ceiling((double)(clientRectangle.Bottom) / pageHeight), _document_pm.MaxPages);
			if (_toPageNo_pm < _fromPageNo_pm)
				_toPageNo_pm = _fromPageNo_pm;

			if (_toPageNo_pm >= _thumbnailList_pm.Count)
			{
				// Starting at Count - 1 slots puts page i at (i - 1) slot heights; with an empty
				// list, entry 0 lies one slot above the strip.
				float top = pageHeight * (_thumbnailList_pm.Count - 1);
				Graphics g = obtaDexGraphics_zm.GetGraphics_zm();
				GraphicsUnit gu = g.PageUnit;
				// Text is measured in points, and the previous unit is restored after the loop.
				g.PageUnit = GraphicsUnit.Point;
				float txtWidth = 0f;

				PageThumbnailItem item;
				RectangleF rect;
				for (int i = _thumbnailList_pm.Count; i <= _toPageNo_pm; i++)
				{
					item = new PageThumbnailItem();
					item.PageImage = _imageGenerator_pm.GetThumbnail(i);
					rect = new RectangleF(_margin_pm.Left + _padding_pm, top + _margin_pm.Top + _padding_pm, _imageGenerator_pm.ImageWidth, _imageGenerator_pm.ImageHeight);
					item.PageBound = rect;

					// Measure the page number within the image width and three text lines of height.
          // Measured at Point Unit, then convert to Pixel.
					txtWidth = 0;
          try
          {
            // If measuring fails, the font size in points stands in for the width.
            txtWidth = g.MeasureString(i.ToString(), _txtfont_pm, new SizeF(rect.Width, _txtfont_pm.SizeInPoints * 3), _strFormat_pm).Width;
          }
          catch
          {
            txtWidth = _txtfont_pm.SizeInPoints;
          }
          // Converts points to pixels at 96 per inch, so a 9-point width becomes 12 pixels.
          txtWidth = txtWidth / 72f * 96f;

          // Center the string.
          item.TextLocation = new PointF(rect.X + (rect.Width - txtWidth) / 2, rect.Bottom + _padding_pm + 1);

					_thumbnailList_pm.Add(item);

					top += pageHeight;
				}
				g.PageUnit = gu;
			}
		}
		#endregion
	}
}
