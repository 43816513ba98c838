using System.Drawing;
using dbAutoTrack.Barcode2D;

namespace DataReports.PDFExport
{
	/// <summary>
	/// BarcodeGraphics is a base object that is used to render PDFBarcode objects to a PDFGraphics.
	/// The BarcodeGraphics2D class extends the BarcodeGraphics object for barcodes that encode data in a
	/// 2D space. This means that they are typically square and scale better to page sizes.
	/// </summary>
	public abstract class BarcodeGraphics2D : Graphics.GraphicsElement
	{
		#region Members

		float _x = 0;
		float _y = 0;
		Size _preferredSize = Size.Empty;
		int _margin;
		Graphics.BarCodeType _barType;
		string _codeText;

		Graphics.PDFColor _backColor;
		Graphics.PDFColor _foreColor;
		float _borderWidth;
		Graphics.PDFColor _borderColor;
		LineStyle _borderStyle;

		int _rotate;

		bool _disableECI = false;

		/// <summary>
		/// Cache flag for the encoded matrix. Setters that change what gets encoded clear it so the
		/// next EncodeData_gm call rebuilds bitMatrix_gm; drawing-only settings such as colours,
		/// margin and rotation leave it alone.
		/// </summary>
		internal bool initialized_gm = false;
		internal BitMatrix bitMatrix_gm = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Margin is the quiet zone in page units on each side. The defaults give a transparent
		/// background and border, so only the dark modules are drawn until a colour is set.
		/// </summary>
		internal BarcodeGraphics2D(Graphics.BarCodeType barType, int margin)
		{
			_barType = barType;
			_margin = margin;
			_backColor = Graphics.PDFColor.Transparent;

			_foreColor = Graphics.PDFColor.Black;
			_borderWidth = 1;
			_borderColor = Graphics.PDFColor.Transparent;
			_borderStyle = LineStyle.Solid;
			_rotate = 0;
			initialized_gm = false;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// X axis translation distance.(within the current coordinates)
		/// </summary>
		public float X
		{
			get { return this._x; }
			set { this._x = value; }
		}
		/// <summary>
		/// Y axis translation distance.(within the current coordinates)
		/// </summary>
		public float Y
		{
			get { return this._y; }
			set { this._y = value; }
		}

		/// <summary>
		/// Preferred size of the barcode. This property is used to determine the
		/// size of the barcode when the barcode renders to the page.
		/// </summary>
		public Size PreferredSize
		{
			get { return this._preferredSize; }
			set { this._preferredSize = value; }
		}

		/// <summary>
		/// The text that will be encoded within the barcode. May need to be adjusted to meet barcode data requirements.
		/// </summary>
		public string CodeText
		{
			get { return this._codeText; }
			set
			{
				this._codeText = value;
				// New text invalidates the cached matrix, so MeasureSize and Draw_gm re-encode
				// rather than reuse the previous symbol.
				this.initialized_gm = false;
			}
		}

        /// <summary>
		/// Barcode type
		/// </summary>
		public Graphics.BarCodeType BarcodeType
        {
            get { return this._barType; }
        }

		/// <summary>
		/// Background fill color
		/// </summary>
		public Graphics.PDFColor BackColor
		{
			get { return this._backColor; }
			set { this._backColor = value; }
		}

		/// <summary>
		/// Color used for marking the black (dark) areas within the barcode
		/// </summary>
		public Graphics.PDFColor ForeColor
		{
			get { return this._foreColor; }
			set { this._foreColor = value; }
		}

		/// <summary>
		/// Gets or Sets the margins around the barcode.
		/// </summary>
		public int Margin
		{
			get { return this._margin; }
			set { this._margin = value; }
		}

		/// <summary>
		/// Width of outline border
		/// </summary>
		public float BorderWidth
		{
			get { return this._borderWidth; }
			set { this._borderWidth = value; }
		}

		/// <summary>
		/// Color of outline border
		/// </summary>
		public Graphics.PDFColor BorderColor
		{
			get { return this._borderColor; }
			set { this._borderColor = value; }
		}

		/// <summary>
		/// Style of outline border
		/// </summary>
		public LineStyle BorderStyle
		{
			get { return this._borderStyle; }
			set { this._borderStyle = value; }
		}

		/// <summary>
		/// Rotation applied to the barcode when it is drawn.
		/// </summary>
		public int Rotate
		{
			get { return this._rotate; }
			set { this._rotate = value; }
		}

		/// <summary>
		/// If Extended Channel Interpretation (ECI) is in effect the conversion between characters and
		/// bytes will follow the ISO/IEC 8859-1 standard.
		/// </summary>
		public bool DisableECI
		{
			get { return this._disableECI; }
			set
			{
				this._disableECI = value;
				// ECI changes the encoded bytes, so the cached matrix must be rebuilt.
				this.initialized_gm = false;
			}
		}

		#endregion

		/// <summary>
		/// Encodes the barcode using the current settings
		/// </summary>
		internal abstract void EncodeData_gm();

		/// <summary>
		/// Measures the required size of the barcode based on the current CodeText and settings.
		/// </summary>
		/// <returns>
		/// The required size of the barcode.
		/// </returns>
		public Size MeasureSize()
		{
			// The returned size is the raw module count of the matrix, not page units and not
			// including the margin. Empty text or an encoder that yields no matrix gives
			// Size.Empty.
			EncodeData_gm();
			if (this.bitMatrix_gm != null)
			{
				return new Size(this.bitMatrix_gm.Width, this.bitMatrix_gm.Height);
			}
			else
			{
				return Size.Empty;
			}
		}

		/// <summary>
		/// Measures the required size of the barcode based on the specified data.
		/// </summary>
		/// <returns>
		/// The required size of the barcode.
		/// </returns>
		public Size MeasureSize(string data)
		{
			// Goes through the CodeText setter so the cache is cleared before measuring.
			this.CodeText = data;
			return MeasureSize();
		}

		#region Override Methods

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			try
			{
				EncodeData_gm();
				// Nothing is drawn when encoding yields no matrix; any exception inside this block
				// is also swallowed and the barcode is simply omitted.
				if (this.bitMatrix_gm == null) { return; }

				// PDF pages grow upwards, so the top edge is converted to the page's inverted Y
				// before drawing downward from it.
				float yofs = info_pm.InvertY_gm(this._y);

				// calculate the dimensions based on the preferred size
				int w = this.bitMatrix_gm.Width;
				int h = this.bitMatrix_gm.Height;
				// Space left for modules after removing the margin on both sides. This is zero or
				// negative when PreferredSize is empty, and then the matrix's own size is kept.
				int initW = this._preferredSize.Width - (this._margin * 2);
				int initH = this._preferredSize.Height - (this._margin * 2);

				// make sure we are the size we need to be
				if (initW > w) { w = initW; }
				if (initH > h) { h = initH; }

				// calculate the size of a unit pixel so that we are a proper block.
				int wpix = w / this.bitMatrix_gm.Width;
				int hpix = h / this.bitMatrix_gm.Height;
				// With no preferred size both factors are 1, so each module is one unit.
				int pix = wpix < hpix ? wpix : hpix;

				// calculate the real dimensions based on our pixel size
				w = this.bitMatrix_gm.Width * pix;
				h = this.bitMatrix_gm.Height * pix;
				int iw = w + (this._margin * 2);
				int ih = h + (this._margin * 2);

				// floating points for best quality.
				float initXOfs = this._margin;
				float initYOfs = this._margin;
				// When the symbol is smaller than the preferred box it is centred within that box,
				// and the box becomes the drawn extent. Otherwise the margin alone is the offset.
				if (this._preferredSize.Width > 0 && iw < this._preferredSize.Width)
				{
					initXOfs = (this._preferredSize.Width - w) / 2.0f;
					iw = this._preferredSize.Width;
				}
				if (this._preferredSize.Height > 0 && ih < this._preferredSize.Height)
				{
					initYOfs = (this._preferredSize.Height - h) / 2.0f;
					ih = this._preferredSize.Height;
				}

                // The graphics state is saved so the rotation and brush changes below do not leak
                // into later page content. RestoreState_gm must stay paired with this call.
                SaveState_gm(ref info_pm, ref cs_pm);
                if (this._rotate > 0)
                {
                    // Rotation pivots about the bottom-left corner of the drawn box at (_x, _y +
                    // ih); a zero or negative Rotate draws unrotated.
                    DrawRotateMatrix_gm(_x, _y + ih, 0, 0, this._rotate, ref info_pm, ref  cs_pm);
                }

				// draw backcolor
                if (this._backColor != Graphics.PDFColor.Transparent)
				{
                    SetBrush_gm(this._backColor, ref info_pm, ref cs_pm);
                    // The background and border cover the full box including margins, while
                    // modules start at the computed offset.
                    RectTo_gm(cs_pm, this._x, yofs, iw, ih);
                    WritePath_gm(cs_pm, GraphicsMode.fill, false);
				}

				// render the barcode
                RenderBarcode_pm(ref info_pm, ref cs_pm,
                    ref this.bitMatrix_gm, this._x + initXOfs, yofs - initYOfs, pix, this._foreColor);

                // draw the border
                if (this._borderColor != Graphics.PDFColor.Transparent)
                {
                    SetPen_gm(this._borderWidth, this._borderColor, this._borderStyle, ref info_pm, ref cs_pm);
                    RectTo_gm(cs_pm, this._x, yofs, iw, ih);
                    WritePath_gm(cs_pm, GraphicsMode.stroke, false);
                }

				RestoreState_gm(ref info_pm, ref cs_pm);

			}
			catch { /* don't draw */ }
		}

		#endregion

		#region Private Draw Barcode Functions

		/// <summary>
		/// Draw the barcode based on the provided pixel dimensions
		/// </summary>
		private static void RenderBarcode_pm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm,
            ref BitMatrix bitMatrix, float offsetX, float offsetY, int pixelsize, Graphics.PDFColor forecolor)
		{
			// Need to convert to pixels and scale. use floats and then convert to ints
			float x = offsetX;
			float y = offsetY;
            // The brush is set once, and each dark module is emitted as its own filled square.
            SetBrush_gm(forecolor, ref info_pm, ref cs_pm);
            for (int i = 0; i < bitMatrix.Height; i++)
			{
				x = offsetX;
				for (int j = 0; j < bitMatrix.Width; j++)
				{
					// The matrix is indexed [x, y], so j is the column and i is the row.
					if (bitMatrix[j, i])
					{
                        RectTo_gm(cs_pm, x, y, pixelsize, pixelsize);
                        WritePath_gm(cs_pm, GraphicsMode.fill, true);
					}
					x += pixelsize;
				}
				y -= pixelsize;
			}
		}

		#endregion

	}
}
