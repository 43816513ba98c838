/*
 * Turns a barcode control on a report page into a field that can be copied per row or column,
 * sized and drawn. The constructor captures the control's colour, bar, caption, text, supplement
 * and margin settings as separate data objects. GetBarcodeGraphics builds a BarcodeGraphics for
 * the barcode type and copies those settings onto it, and sizeField and Render each get a fresh
 * one from it. sizeField measures an AutoSize field once and writes the size into bounddata, while
 * Render draws the generated bitmap and then the border. GetNew and Clone reuse the template's
 * Info and settings objects rather than rebuilding them.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DataReports.Barcodes;
using Orientation = DataReports.Barcodes.Orientation;

namespace DataReports
{
	//-----------------------------------------------------------------	
	internal class BarcodeField : PageField
	{
		internal ColorData				colorData;
		internal BarBaseData			barBaseData;
		internal BarCapData				barCapData;
		internal BarData				barData;
		internal BarTextData			barTextData;
		internal BarUPCData				barUPCData;
		internal MarginData				marginData;
		internal string					codeText;
		internal string					captionText;
		//-----------------------------------
		private bool					_measured_pm;

		/// <summary>
		/// Shared by the template and every copy from GetNew and Clone. GetNew reads the current
		/// barcode control through it, and the constructor points its template back at this field.
		/// </summary>
		internal BarcodeInfo			Info;

		/// <summary>
		/// One Graphics made by the static constructor and used by every field for measuring in
		/// sizeField.
		/// </summary>
		private static Graphics			g_pm;
		//--------------------------------------------------------	
		static BarcodeField()
		{
			g_pm				= Helper.CreateGraphics();
		}
		//--------------------------------------------------------	
		internal BarcodeField() {}
		//--------------------------------------------------------	
		internal BarcodeField(ref obtaDexControl c) : base(ref c)
		{
			// The cast throws InvalidCastException unless the control is an obtaDexBarcode, so
			// this constructor serves only barcode controls.
			obtaDexBarcode bc		= (obtaDexBarcode)c;
		
			colorData			= new ColorData(bc.ForeColor, bc.BackColor);
			barBaseData			= new BarBaseData(ref bc);
			barCapData			= new BarCapData(ref bc);
			barData				= new BarData(ref bc);
			barTextData			= new BarTextData(ref bc);
			barUPCData			= new BarUPCData(ref bc);
			marginData			= new MarginData(bc.TopMargin, bc.BottomMargin, bc.RightMargin, bc.LeftMargin);
			
			_measured_pm		= false;
			
			Info				= new BarcodeInfo(ref bc);
			Info.template		= this;
		}
		//-------------------------------------------------------
		internal static BarcodeField GetNew(ref mainPageField mPField, int colIdx_pm)
		{
			// The page field's barField is the template, and bc is its barcode control, from which
			// changed settings are re-read.
			BarcodeField	bcfield	= mPField.barField;
			PropertiesChanged	propertieschanged	= mPField.propertieschanged;
			obtaDexBarcode bc			= bcfield.Info.Barcode;
			BarcodeField bc2		= new BarcodeField();

			bc2.colIdx				= colIdx_pm;
			bc2.control				= bcfield.control;
			bc2.visible				= bc.Visible;
			bc2.border				= bc.Border;

			bc2.codeText			= bc.CodeText;
			bc2.captionText			= bc.CaptionText;
			bc2.Info				= bcfield.Info;

			bc2._measured_pm		= false;

			// With bounds unchanged, a column index above zero takes that column's entry when
			// colBoundData exists, so colIdx_pm 2 uses colBoundData[2]. Index 0 or a null array
			// falls back to the template's bounds, and changed bounds are rebuilt from the
			// control's current Left, Top, Width and Height.
			if (propertieschanged.Bound == PropertiesChanged.NoChange)
				bc2.bounddata		= (colIdx_pm > 0) && (mPField.colBoundData != null) ? mPField.colBoundData[colIdx_pm] : bcfield.bounddata;
			else
			{
				bc2.bounddata		= new BoundData(bc.Left,
					   bc.Top, bc.Width, bc.Height, true);
			}

			// Every settings group below follows one rule: an unchanged group reuses the
			// template's object, and a changed one is rebuilt from the barcode control.
			if (propertieschanged.Color == PropertiesChanged.NoChange)
				bc2.colorData		= bcfield.colorData;
			else
				bc2.colorData		= new ColorData(bc.ForeColor, bc.BackColor);

			if (propertieschanged.Bar == PropertiesChanged.NoChange)
				bc2.barData			= bcfield.barData;
			else
				bc2.barData			= new BarData(ref bc);

			if (propertieschanged.BarBase == PropertiesChanged.NoChange)
				bc2.barBaseData		= bcfield.barBaseData;
			else
				bc2.barBaseData		= new BarBaseData(ref bc);

			if (propertieschanged.BarCap == PropertiesChanged.NoChange)
				bc2.barCapData		= bcfield.barCapData;
			else
				bc2.barCapData		= new BarCapData(ref bc);

			if (propertieschanged.BarText == PropertiesChanged.NoChange)
				bc2.barTextData		= bcfield.barTextData;
			else
				bc2.barTextData		= new BarTextData(ref bc);

			if (propertieschanged.BarUPC == PropertiesChanged.NoChange)
				bc2.barUPCData		= bcfield.barUPCData;
			else
				bc2.barUPCData		= new BarUPCData(ref bc);

			if (propertieschanged.Margin == PropertiesChanged.NoChange)
				bc2.marginData		= bcfield.marginData;
			else
				bc2.marginData		= new MarginData(bc.TopMargin, bc.BottomMargin, bc.RightMargin, bc.LeftMargin);
			
			return bc2;
		}
		//-------------------------------------------------------
		internal static BarcodeField Clone(ref BarcodeField bcField_pm)
		{
			// Bounds go through BoundData.Clone, while Info, the settings objects and SplitInfo
			// are assigned as they stand, so the clone refers to the same objects as its source;
			// IsClone is not set here.
			return new BarcodeField
			{   
				colIdx			= bcField_pm.colIdx,
				control			= bcField_pm.control,
				bounddata		= BoundData.Clone(ref bcField_pm.bounddata),
				visible			= bcField_pm.visible,
				border			= bcField_pm.border,
				codeText		= bcField_pm.codeText,	
				captionText		= bcField_pm.captionText,
				Info			= bcField_pm.Info,
				colorData		= bcField_pm.colorData,
				barBaseData		= bcField_pm.barBaseData,
				barCapData		= bcField_pm.barCapData,
				barData			= bcField_pm.barData,
				barTextData		= bcField_pm.barTextData,
				barUPCData		= bcField_pm.barUPCData,
				marginData		= bcField_pm.marginData, 
				_measured_pm	= bcField_pm._measured_pm,
				SplitInfo		= bcField_pm.SplitInfo,
			};
		}
		//-------------------------------------------------------
		internal static void Render(Graphics g, BarcodeField bcField_pm, RectangleF bound_pm)
		{
			// The clip is put back in finally, so the caller's clip is restored even if generating
			// or drawing the barcode throws, and the border is then drawn with it.
			Region sClip = g.Clip;

			try
			{
				BarcodeGraphics bGR = GetBarcodeGraphics(bcField_pm);

				if (bGR != null)
				{
                    float dpiX = bcField_pm.barBaseData.DpiX;
                    float dpiY = bcField_pm.barBaseData.DpiY;

					Bitmap image = bGR.SaveAsBitmap(bcField_pm.codeText, dpiX, dpiY);

					if (image != null)
					{
                        // Pixel size divided by the DPI gives inches, and Display page units count
                        // 96 per inch while other units keep inches. A 600-pixel-wide image at
                        // DpiX 300 is 2 inches, which becomes 192 in Display units before
                        // ScaleToDpi_zm.
                        float mult = g.PageUnit == GraphicsUnit.Display ? 96f : 1f;

                        float picW = (image.Width / dpiX) * mult;
                        float picH = (image.Height / dpiY) * mult;

                        picW = obtaDexGraphics_zm.ScaleToDpi_zm(picW);
                        picH = obtaDexGraphics_zm.ScaleToDpi_zm(picH);

                        // bound_pm is a RectangleF passed by value, so resizing it to the picture
                        // affects only the border drawn below, not the caller's rectangle.
                        if (bcField_pm.barBaseData.AutoSize)
                        {
                            bound_pm.Width = picW;
                            bound_pm.Height = picH;

                            g.DrawImage(image, bound_pm.X, bound_pm.Y);
                        }
                        else
                        {
                            // Only one side is clamped to the bound: 0 and 180 degrees limit the
                            // width, other orientations the height. A 3-inch-wide picture in a
                            // 2.5-inch-wide bound is drawn 2.5 wide at its own height.
                            if (bcField_pm.barBaseData.Orientation == Orientation.Angle0 ||
                                bcField_pm.barBaseData.Orientation == Orientation.Angle180)
                            {
                                if (picW > bound_pm.Width)
                                {
                                    picW = bound_pm.Width;
                                }
                            }
                            else
                            {
                                if (picH > bound_pm.Height)
                                {
                                    picH = bound_pm.Height;
                                }
                            }

                            g.DrawImage(image, bound_pm.X, bound_pm.Y, picW, picH);
                        }
						
                        image.Dispose();
					}
				}
			}
			finally
			{
				g.Clip = sClip;
			}

			bcField_pm.border.Render(g, bound_pm);
		}
		//-------------------------------------------------------	
		internal static float sizeField(ref BarcodeField bcField_pm, ref BoundData obound_pm)
		{
			// Only AutoSize fields change size; other fields just report their bottom edge, Y plus
			// Height.
			if (bcField_pm.barBaseData.AutoSize)
			{
				BarcodeGraphics bGR		= GetBarcodeGraphics(bcField_pm);

				// The flag is set before measuring, so each field instance is measured at most
				// once, even when the result is zero or the measurement throws.
				if (bGR != null && !bcField_pm._measured_pm)
				{
					bcField_pm._measured_pm		= true;

					SizeF sf				= bGR.MeasureSize(bcField_pm.codeText, g_pm, GraphicsUnit.Inch);

					float width				= sf.Width;
					float height			= sf.Height;

					// A zero width or height leaves the bounds as they were.
					if (width != 0 && height != 0)
					{
						// Other orientations swap the measured sides, so a 2 by 0.5 inch
						// measurement becomes a bound 0.5 wide and 2 high.
						if (bGR.Orientation == Orientation.Angle0 || bGR.Orientation == Orientation.Angle180)
						{
							BoundData.SetWidth(ref bcField_pm.bounddata, width);
							BoundData.SetHeight(ref bcField_pm.bounddata, height);
						}
						else
						{
							BoundData.SetWidth(ref bcField_pm.bounddata, height);
                            BoundData.SetHeight(ref bcField_pm.bounddata, width);
						}
					}
				}
			}

			return bcField_pm.bounddata.Y + bcField_pm.bounddata.Height;
 		}
		//-------------------------------------------------------	
        internal static BarcodeGraphics GetBarcodeGraphics(BarcodeField bc)
		{
			// Returns a new object on each call, or null for a type not listed below. With null,
			// Render draws only the border and sizeField leaves the bounds alone.
			BarCodeType	bctype		= bc.barBaseData.BarcodeType;

			BarcodeGraphics bGR		= null;

			BarBaseData bdata		= bc.barBaseData;
			BarData bardata			= bc.barData;
			BarCapData capdata		= bc.barCapData;
			BarTextData txtdata		= bc.barTextData;
			BarUPCData upcdata		= bc.barUPCData;
			MarginData margdata		= bc.marginData;

			// Type-specific settings come first. The wide/narrow ratio goes to CodaBar, Code39,
			// Code39Extended, Industrial2of5 and Interleaved2of5, check-sum choices to Code11 and
			// MSI, FNC1 substitution to EAN128, and supplement data to EAN13, EAN8, UPCA and UPCE.
			if (bctype == BarCodeType.CodaBar)
				bGR					= new CodaBarGraphics
			{
				StartStopPair       = bardata.StartStopPair,
				WideNarrowRatio     = bardata.WideNarrowRatio,
			};
			else if (bctype == BarCodeType.Code11)
				bGR					= new Code11Graphics
			{
				CheckSum			= bardata.Code11CheckSumType,
			};
			else if (bctype == BarCodeType.Code128)
				bGR					= new Code128Graphics();
			else if (bctype == BarCodeType.Code39)
				bGR					= new Code39Graphics
			{
				WideNarrowRatio     = bardata.WideNarrowRatio,
			};
			else if (bctype == BarCodeType.Code39Extended)
				bGR					= new Code39ExtendedGraphics
			{
				WideNarrowRatio     = bardata.WideNarrowRatio,
			};
			else if (bctype == BarCodeType.Code93)
				bGR		= new Code93Graphics();
			else if (bctype == BarCodeType.Code93Extended)
				bGR		= new Code93ExtendedGraphics();
			else if (bctype == BarCodeType.EAN128)
				bGR		= new EAN128Graphics
			{
				FNC1Substitute		= bardata.FNC1Substitute,
			};
			else if (bctype == BarCodeType.EAN13)
				bGR		= new EAN13Graphics
			{
				SupplementLeftPad	= upcdata.UPCLeftPad,
				UPCSupplement		= upcdata.UPC,
				UPCSupplementText	= upcdata.UPCText,
			};
			else if (bctype == BarCodeType.EAN8)
				bGR		= new EAN8Graphics
			{
				SupplementLeftPad	= upcdata.UPCLeftPad,
				UPCSupplement		= upcdata.UPC,
				UPCSupplementText	= upcdata.UPCText,
			};
			else if (bctype == BarCodeType.Industrial2of5)
				bGR		= new Industrial2of5Graphics
			{
				WideNarrowRatio	= bardata.WideNarrowRatio,
			};
			else if (bctype == BarCodeType.Interleaved2of5)
				bGR		= new Interleaved2of5Graphics
			{
				WideNarrowRatio		= bardata.WideNarrowRatio,
			};
			else if (bctype == BarCodeType.Matrix2of5)
				bGR		= new Matrix2of5Graphics();			
			else if (bctype == BarCodeType.MSI)
				bGR		= new MSIGraphics
			{
				CheckSumType		= bardata.MSICheckSumType,
			};
			else if (bctype == BarCodeType.PostNet)
				bGR		= new PostNetGraphics();
			else if (bctype == BarCodeType.UPCA)
				bGR		= new UPCAGraphics
			{
				SupplementLeftPad	= upcdata.UPCLeftPad,
				UPCSupplement		= upcdata.UPC,
				UPCSupplementText	= upcdata.UPCText,
			};
			else if (bctype == BarCodeType.UPCE)
				bGR		= new UPCEGraphics
			{
				SupplementLeftPad	= upcdata.UPCLeftPad,
				UPCSupplement		= upcdata.UPC,
				UPCSupplementText	= upcdata.UPCText,
			};
					  
			// Settings common to every type are copied after the type is chosen, so they reach
			// whichever subclass was built.
			if (bGR != null)
			{
				bGR.CodeTextVisible  = txtdata.CodeTextVisible;
				bGR.CodeTextSpace	 = txtdata.CodeTextSpace;
				bGR.CodeTextAsSymbol = txtdata.CodeTextAsSymbol;
				bGR.CodeTextFont     = txtdata.CodeTextFont;
				bGR.CodeTextAlignment= txtdata.CodeTextAlignment;

				// The caption text comes from the field itself rather than the caption settings,
				// so copies from GetNew carry their own caption.
				bGR.CaptionText      = bc.captionText;
				bGR.CaptionSpace     = capdata.CaptionSpace;
				bGR.CaptionAlignment = capdata.CaptionAlignment;
				bGR.CaptionType      = capdata.CaptionType;
				bGR.CaptionFont      = capdata.CaptionFont;
				
				bGR.TopMargin		 = margdata.Top;
				bGR.BottomMargin     = margdata.Bottom;
				bGR.RightMargin		 = margdata.Right;
				bGR.LeftMargin		 = margdata.Left;

				bGR.BackColor		 = bc.colorData.BackColor;
				bGR.ForeColor		 = bc.colorData.ForeColor;

				bGR.Orientation		 = bdata.Orientation; 
				bGR.EnableCheckSum	 = bardata.EnableCheckSum;
				bGR.BarHeight		 = bardata.BarHeight;
				bGR.Module			 = bardata.Module;
                bGR.Unit             = bdata.Unit;
			}

			return	bGR;
		}
	}
}
