using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DocumentFormat.OpenXml.Packaging;
using DataReports.Barcodes;


namespace DataReports
{
	public class MSWordDocument
	{
		#region Attributes
		private string _title_pm;
		private string _subject_pm;
		private static string styleField_pm = "position:absolute;mso-position-horizontal-relative:page;mso-position-vertical-relative:page;mso-wrap-style:square;";

		private uint _shapeId_pm = 0x400;
		private uint _resId_pm = 0x400;

		WordprocessingDocument wordDocument;
		MainDocumentPart _mainDocPart_pm;

		System.Collections.Generic.Dictionary<int, ImagePart_zm> imageParts_pm = new Dictionary<int, ImagePart_zm>();

		private ImagePart_zm _checkImgPart_pm;
		private ImagePart_zm _noCheckImgPart_pm;
		#endregion

		#region /// Constructor ///
		public MSWordDocument()
		{
		}
		#endregion

		#region /// Public Properties ///
		public string Title
		{
			get { return _title_pm; }
			set { _title_pm = value; }
		}

		public string Subject
		{
			get { return _subject_pm; }
			set { _subject_pm = value; }
		}
		#endregion

		#region /// Private Methods ///
		private string GetNextShapeId_pm()
		{
			string retValue = "sId" + _shapeId_pm++.ToString();
			return retValue;
		}

		/// <summary>
		/// Closes the package after an error, so the file or stream is not left open.
		/// </summary>
		private void ClosePackage_pm()
		{
			try { wordDocument.Dispose(); } catch { }
		}

		private string GetNextResId_pm()
		{
			string retValue = "rId" + _resId_pm++.ToString();
			return retValue;
		}
		#endregion

		#region /// Public Methods ///
		public void Export(Document document, string filePath)
		{
			try
			{
				wordDocument = WordprocessingDocument.Create(filePath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
				Export_pm(document, 1, document.Pages.Count);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		public void Export(Document document, string filePath, int fromPageNo, int toPageNo)
		{
			try
			{
				// An out-of-range request returns before the package is created, so nothing is
				// written to the file. Page numbers are 1-based and inclusive. For example, 2..4
				// is accepted when the report has at least 4 pages, while 0..3 and 5..4 are
				// rejected.
				if (toPageNo > document.Pages.Count || fromPageNo > toPageNo || toPageNo <= 0 || fromPageNo <= 0)
				{
					return;
				}
				wordDocument = WordprocessingDocument.Create(filePath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
				Export_pm(document, fromPageNo, toPageNo);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		public void Export(Document document, System.IO.Stream stream)
		{
			try
			{
				wordDocument = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
				Export_pm(document, 1, document.Pages.Count);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		public void Export(Document document, System.IO.Stream stream, int fromPageNo, int toPageNo)
		{
			try
			{
				// This applies the same 1-based, inclusive range check as the file overload. On
				// rejection, nothing is written to the stream.
				if (toPageNo > document.Pages.Count || fromPageNo > toPageNo || toPageNo <= 0 || fromPageNo <= 0)
				{
					return;
				}
				wordDocument = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
				Export_pm(document, fromPageNo, toPageNo);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}
		#endregion

		#region /// Export Methods ///
		/// <summary>
		/// This builds the whole main document part and then closes the package. It must run only
		/// once per created WordprocessingDocument, because the main part is added here. Report
		/// geometry arrives in inches and is converted to points (x72) for VML and to twips or EMU
		/// where Open XML expects them.
		/// </summary>
		private void Export_pm(Document doc, int fromPageNo, int toPageNo)
		{
			System.Drawing.RectangleF printBounds = doc.PrintBound;
			Single marginLeft = printBounds.Left;
			Single marginRight = doc.PageWidth - printBounds.Right;
			Single marginTop = printBounds.Top;
			Single marginBottom = doc.PageHeight - printBounds.Bottom;
			Single repWidth = doc.ReportWidth;

			_mainDocPart_pm = wordDocument.AddMainDocumentPart();
			// Image parts belong to the package they were added to, so a new package starts without them.
			imageParts_pm.Clear();
			_checkImgPart_pm = null;
			_noCheckImgPart_pm = null;
			_mainDocPart_pm.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();

			DocumentFormat.OpenXml.Wordprocessing.Body body = _mainDocPart_pm.Document.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Body());
            DocumentFormat.OpenXml.Wordprocessing.SectionProperties secProps = new DocumentFormat.OpenXml.Wordprocessing.SectionProperties() { RsidR = (DocumentFormat.OpenXml.HexBinaryValue)"008A03A0" };
            DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize = new DocumentFormat.OpenXml.Wordprocessing.PageSize() { Width = MSWordDocument.InchToTWIP_UInt32(doc.PageWidth), Height = MSWordDocument.InchToTWIP_UInt32(doc.PageHeight) };
            DocumentFormat.OpenXml.Wordprocessing.PageMargin pageMargin = new DocumentFormat.OpenXml.Wordprocessing.PageMargin() { Top = MSWordDocument.InchToTWIP_Int32(marginTop), Right = MSWordDocument.InchToTWIP_UInt32(marginRight), Bottom = MSWordDocument.InchToTWIP_Int32(marginBottom), Left = MSWordDocument.InchToTWIP_UInt32(marginLeft) };
			DocumentFormat.OpenXml.Wordprocessing.Columns columns = new DocumentFormat.OpenXml.Wordprocessing.Columns() { Space = "720" }; //1/2 inch
			DocumentFormat.OpenXml.Wordprocessing.DocGrid docGrid = new DocumentFormat.OpenXml.Wordprocessing.DocGrid() { LinePitch = 360 };

			secProps.Append(pageSize);
			secProps.Append(pageMargin);
			secProps.Append(columns);
			secProps.Append(docGrid);

			// This converts the 1-based first page to a 0-based index. Together with the exclusive
			// "< toPageNo" test, the loop covers exactly the requested pages. For example, 2..4
			// gives indices 1, 2 and 3.
			fromPageNo--;
			SetPackageProperties_pm();

			// Only top, left and width are scaled to points because only left and width are passed
			// to RenderSection_pm below. Row tops come from each row's own Top value, so marginTop
			// is not used after this point.
			marginTop *= 72f;
			marginLeft *= 72f;
			repWidth *= 72f;

			Page PG;
			// All pages share one body paragraph, and every shape is absolutely positioned
			// relative to the page. Page boundaries come only from the page-break runs added
			// between pages.
			DocumentFormat.OpenXml.Wordprocessing.Paragraph para = body.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Paragraph());
			for (int pageIndex = fromPageNo; pageIndex < toPageNo; pageIndex++)
			{
				// No break is added before the first exported page, so the document does not start
				// with an empty page.
				if (pageIndex > fromPageNo)
				{
					AddNewPage(ref para);
				}

				PG = doc.Pages.GetPage(pageIndex);
				Single lastRowY = 0;
				if (PG.PageHeaderRow != null)
				{
					lastRowY = 0;
					// The header and footer each start from lastRowY = 0, so their rows do not
					// carry a previous-row bottom from the body rows.
					RenderSection_pm("", PG.PageHeaderRow, 0, marginLeft, repWidth, ref lastRowY, ref para);
				}

				int pageRowCount = PG.PageRows.Count;
				// The body rows share one lastRowY. Each row can then see where the previous row
				// ended, which the print-at-bottom stretch in RenderSection_pm depends on.
				lastRowY = 0;
				for (int i = 0; i < pageRowCount; i++)
				{
					RenderSection_pm("", PG.PageRows.Item(i), 0, marginLeft, repWidth, ref lastRowY, ref para);
				}

				if (PG.PageFooterRow != null)
				{
					lastRowY = 0;
					RenderSection_pm("", PG.PageFooterRow, 0, marginLeft, repWidth, ref lastRowY, ref para);
				}
			}

			// SectionProperties is appended after all paragraphs because the body-level section
			// properties must be the last child of the body in WordprocessingML.
			body.Append(secProps);
			wordDocument.Close();
		}

		private void AddNewPage(ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			DocumentFormat.OpenXml.Wordprocessing.Run pageBreakRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
            DocumentFormat.OpenXml.Wordprocessing.Break pageBreak = new DocumentFormat.OpenXml.Wordprocessing.Break() { Type = DocumentFormat.OpenXml.Wordprocessing.BreakValues.Page };
			pageBreakRun.Append(pageBreak);
			para.Append(pageBreakRun);
		}

		/// <summary>
		/// This renders one row and, recursively, its sub-report rows. top_pm and left_pm are
		/// already in points, while row and field coordinates are inches relative to the row.
		/// lastRowY is updated to this row's bottom in points, and its previous value is used for
		/// the cross-section stretch.
		/// </summary>
		private void RenderSection_pm(string parentName_pm, PageRow pageRow_pm, Single top_pm, Single left_pm, Single width_pm,
			ref Single lastRowY, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			// A null or hidden row leaves lastRowY unchanged, so the next visible row measures its
			// gap from the last row that was drawn.
			if (pageRow_pm == null || !pageRow_pm.Visible)
			{
				return;
			}

			Single prevY = lastRowY;
			System.Drawing.RectangleF bound = new System.Drawing.RectangleF(left_pm, top_pm + pageRow_pm.Top * 72f, width_pm, pageRow_pm.Height * 72f);
			lastRowY = bound.Bottom;

			// The row background is appended before its fields so that the fields are drawn above
			// it.
			if (pageRow_pm.BackColor != System.Drawing.Color.Transparent)
			{
				FillRectangle_pm(bound, pageRow_pm.BackColor, ref para);
			}

			//Cross section fields
			System.Drawing.RectangleF csf_bound;
			if (pageRow_pm.CrossSectionFields != null && pageRow_pm.CrossSectionFields.Count > 0)
			{
				// The stretch applies only when the row prints at the bottom and there is a
				// positive gap between the previous row's bottom and this row's top.
				bool fixCSFs = pageRow_pm.Info.PrintAtBottom && (bound.Y - prevY > 0);
				CrossSectionField currentCSF = null;
				foreach (PageField pf in pageRow_pm.CrossSectionFields)
				{
					if (pf.visible)
					{
						currentCSF = pf as CrossSectionField;
						Single h = currentCSF.Height * 72f;
						CrossSectionVertex_zm vtx = currentCSF.Info.Vertex;
						CrossSectionData csfData = currentCSF.crossSectionData;
						// Left-edge verticals run from their Y offset to the bottom of the row,
						// whatever height was stored on the field.
						if (vtx == CrossSectionVertex_zm.LeftOf || vtx == CrossSectionVertex_zm.LeftRightOf)
						{
							h = bound.Height - (currentCSF.Y * 72f);
						}

						csf_bound = new System.Drawing.RectangleF(bound.X + currentCSF.X * 72f, bound.Y + currentCSF.Y * 72f, currentCSF.Width * 72f, h);
						// This pulls the top of the field up to the previous row's bottom and
						// grows the height by the same amount, so the bottom stays fixed. For
						// example, prevY 100, top 130 and height 20 become top 100 and height 50.
						if (fixCSFs)
						{
							if (vtx == CrossSectionVertex_zm.RightOf || currentCSF.Type == ControlType.Horizontal_Line)
							{
								Single gap = csf_bound.Y - prevY;
								csf_bound.Y = prevY;
								csf_bound.Height += gap;
							}
						}

						DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
						string dashStyle = null;
						DocumentFormat.OpenXml.Wordprocessing.Picture pic = null;
						Single strokeWidth = 0;

						GetLineStyle_pm(csfData.LineStyle, out strokeStyle, out dashStyle);
						// The line weight is scaled by 0.72 to get VML points, so a weight of 1
						// becomes 0.72pt. DrawShape_pm applies the same factor to the weight it
						// receives.
						strokeWidth = csfData.LineWeight * .72f;

						if (currentCSF.Type == ControlType.Horizontal_Line)
						{
							pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();
							DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, csfData.LineColor, new System.Drawing.PointF(csf_bound.X, csf_bound.Y), new System.Drawing.PointF(csf_bound.X, csf_bound.Y + csf_bound.Height));
						}
						else
						{
							// A bottom vertex is drawn as a full rectangle with fill. Other
							// vertices get an optional fill followed by open edge lines.
							if (vtx == CrossSectionVertex_zm.BottomOf)
							{
								DrawShape_pm(csf_bound, ShapeStyle.Rectangle, strokeWidth, csfData.LineStyle, csfData.LineColor, csfData.BackColor, ref para);
							}
							else
							{
								if (csfData.BackColor != System.Drawing.Color.Transparent)
								{
									FillRectangle_pm(csf_bound, csfData.BackColor, ref para);
								}

								pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();
								// The points run bottom-left, top-left, top-right, bottom-right,
								// which leaves the bottom edge open.
								if (vtx == CrossSectionVertex_zm.LeftOf)
								{
									System.Drawing.PointF[] pts3 = {
																	   new System.Drawing.PointF(csf_bound.X, csf_bound.Bottom),
		                                                               new System.Drawing.PointF(csf_bound.X, csf_bound.Y),
																	   new System.Drawing.PointF(csf_bound.Right, csf_bound.Y),
																	   new System.Drawing.PointF(csf_bound.Right, csf_bound.Bottom),
		                                                                                                                               };
									DrawPolyLine_pm(pic, strokeStyle, dashStyle, strokeWidth, csfData.LineColor, pts3);
								}
								else if (vtx == CrossSectionVertex_zm.RightOf)
								{
									System.Drawing.PointF[] pts3 = {
																	   new System.Drawing.PointF(csf_bound.X, csf_bound.Y),
		                                                               new System.Drawing.PointF(csf_bound.X, csf_bound.Bottom),
																	   new System.Drawing.PointF(csf_bound.Right, csf_bound.Bottom),
																	   new System.Drawing.PointF(csf_bound.Right, csf_bound.Y),
		                                                                                                                               };
									DrawPolyLine_pm(pic, strokeStyle, dashStyle, strokeWidth, csfData.LineColor, pts3);
								}
								else // Left Right
								{
									DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, csfData.LineColor, new System.Drawing.PointF(csf_bound.X, csf_bound.Y), new System.Drawing.PointF(csf_bound.X, csf_bound.Bottom));
									DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, csfData.LineColor, new System.Drawing.PointF(csf_bound.Right, csf_bound.Y), new System.Drawing.PointF(csf_bound.Right, csf_bound.Bottom));
								}
							}
						}

						// Rectangle shapes were already appended by DrawShape_pm, so pic stays
						// null for them and nothing more is added here.
						if (pic != null)
						{
							DocumentFormat.OpenXml.Wordprocessing.Run cs_run = new DocumentFormat.OpenXml.Wordprocessing.Run();
							cs_run.Append(pic);
							para.Append(cs_run);
						}
					}
				}
			}

			//Other fields
			foreach (PageField pf in pageRow_pm.PFields)
			{
				if (pf.visible)
				{
					switch (pf.Type)
					{
						case ControlType.SubReport:
							#region /// Sub-Report ///

							// A sub-report's rows are positioned from the sub-report's own origin
							// and width. Each of those rows gets its own lastRowY chain, starting
							// at 0.
							PageSRField psf = (PageSRField)pf;
							obtaDexSubReport subRep = psf.FieldSR.SR;
							System.Drawing.RectangleF subRepBounds = new System.Drawing.RectangleF(bound.X + psf.X * 72f, bound.Y + psf.Y * 72f, subRep.Width * 72f, psf.Height * 72f);
							PageRowCollection srRows = psf.pageRows;
							Single srLastRowY = 0;
							for (int i = 0, count = srRows.Count; i < count; i++)
							{
								RenderSection_pm(pf.Name, srRows.Item(i), subRepBounds.Y, subRepBounds.X, subRepBounds.Width, ref srLastRowY, ref para);
							}
							#endregion
							break;

						default:
							// The field bounds convert the field's inch offsets to points and add
							// them to the row origin. For example, a row at 144pt with a field at
							// Y=0.5in gives a top of 180pt.
							System.Drawing.RectangleF fieldBound = new System.Drawing.RectangleF(bound.X + pf.X * 72f, bound.Y + pf.Y * 72f, pf.Width * 72f, pf.Height * 72f);

							switch (pf.Type)
							{
								case ControlType.TextBox:
									#region /// TextBox ///
									TextBoxField tbf = (TextBoxField)pf;
									DrawTextBox_pm(fieldBound, pf, tbf.textdata, tbf.colordata, ref para);
									#endregion
									break;

								case ControlType.Label:
									#region /// Label ///
									LabelField lf = (LabelField)pf;
									DrawTextBox_pm(fieldBound, pf, lf.textdata, lf.colordata, ref para);
									#endregion
									break;

								case ControlType.Line:
									#region /// Line ///
									LineField lnf = (LineField)pf;
									LineBaseData lbd = lnf.linebasedata;
									LineData ld = lnf.linedata;

									DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle_Ln = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
									string dashStyle_Ln = null;
									DocumentFormat.OpenXml.Wordprocessing.Picture picLn = new DocumentFormat.OpenXml.Wordprocessing.Picture();
									GetLineStyle_pm(ld.LineStyle, out strokeStyle_Ln, out dashStyle_Ln);
									// Line endpoints are taken from X1/Y1/X2/Y2 relative to the
									// row, not from the field bounds.
									DrawLine_pm(picLn, strokeStyle_Ln, dashStyle_Ln, ld.LineWeight * .72f, ld.LineColor,
										new System.Drawing.PointF(bound.X + lbd.X1 * 72, bound.Y + lbd.Y1 * 72),
										new System.Drawing.PointF(bound.X + lbd.X2 * 72, bound.Y + lbd.Y2 * 72));

									DocumentFormat.OpenXml.Wordprocessing.Run lnRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
									lnRun.Append(picLn);
									para.Append(lnRun);
									#endregion
									break;

								case ControlType.Picture:
									#region /// Picture ///
									PictureField picFld = (PictureField)pf;
									ImageData imgData = picFld.imagedata;
									DrawImageBox_pm(fieldBound, pf, ref picFld.image, picFld.imageFile, imgData.PictureAlignment, imgData.SizeMode, imgData.BackColor, false, false, ref para);
									#endregion
									break;

								case ControlType.CheckBox:
									#region /// CheckBox ///
									DrawCheckBox_pm(fieldBound, (CheckBoxField)pf, ref para);
									#endregion
									break;

								case ControlType.Shape:
									#region /// Shape ///
									ShapeField shapeField = (ShapeField)pf;
									ShapeData shapeData = shapeField.shapedata;

									DrawShape_pm(fieldBound, shapeData.ShapeStyle, shapeData.LineWeight, shapeData.LineStyle, shapeData.LineColor, shapeData.BackColor, ref para);
									#endregion
									break;

								case ControlType.RichText:
									#region /// Rich Text ///
									RichTextField rtf = (RichTextField)pf;

									// The rendered RTF bitmap is disposed here after it has been
									// embedded. DrawImageBox_pm has already copied its data into
									// an image part.
									System.Drawing.Image rtfImage = obtaDexGraphics_zm.RenderRTF(ref rtf, false);
									if (rtfImage != null)
									{
										ColorData cdata = rtf.colordata;
										DrawImageBox_pm(fieldBound, pf, ref rtfImage, null, PictureAlignment.TopLeft, SizeMode.Normal, cdata.BackColor, false, false, ref para);
										rtfImage.Dispose();
									}
									#endregion
									break;

								case ControlType.Barcode:
									#region /// Barcode ///
									BarcodeField bcf = (BarcodeField)pf;
									BarcodeGraphics bcg = BarcodeField.GetBarcodeGraphics(bcf);
									if (bcg != null)
									{
										BarBaseData bbd = bcf.barBaseData;
										Single dpiX = bbd.DpiX;
										Single dpiY = bbd.DpiY;
										System.Drawing.Image img = bcg.SaveAsBitmap(bcf.codeText, dpiX, dpiY);
										if (img != null)
										{
											// With AutoSize on, the field takes the bitmap's
											// physical size. For example, 300 px at 150 dpi gives
											// 144pt.
											if (bbd.AutoSize)
											{
												fieldBound.Width = img.Width * 72 / dpiX;
												fieldBound.Height = img.Height * 72 / dpiY;
											}

											// Left and right orientations are treated as having
											// width and height swapped. That choice tells
											// DrawImageBox_pm whether to clamp the height or the
											// width.
											bool flipsWH = bbd.Orientation == Orientation.Top || bbd.Orientation == Orientation.Bottom ? false : true;
											ColorData cd_bc = bcf.colorData;
											DrawImageBox_pm(fieldBound, pf, ref img, null, PictureAlignment.TopLeft, SizeMode.Normal, cd_bc.BackColor, bbd.AutoSize, flipsWH, ref para);
											img.Dispose();
										}
									}
									#endregion
									break;

								case ControlType.Chart:
									#region /// Chart ///
									ChartField chartField = (ChartField)pf;
									DrawImageBox_pm(fieldBound, pf, ref chartField.ChartImage, null, PictureAlignment.TopLeft, SizeMode.Squeeze, System.Drawing.Color.Transparent, false, false, ref para);
									#endregion
									break;

							}//switch(pf.Type)
							break;
					}//switch(pf.Type)
				}
			}
		}

		/// <summary>
		/// This writes a VML rectangle at the field's absolute page position, holding a text box
		/// with a single paragraph and run. Fill, border, alignment, rotation and font style all
		/// map onto that one box.
		/// </summary>
		private void DrawTextBox_pm(System.Drawing.RectangleF boundField_pm, PageField pf, TextData txtData_pm, ColorData colorData_pm, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			// This is the left and right inset in points. The top and bottom insets are 0.
			Int32 cellMargin = 2;

			DocumentFormat.OpenXml.Wordprocessing.Run parRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
			DocumentFormat.OpenXml.Wordprocessing.Picture pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();
			DocumentFormat.OpenXml.Wordprocessing.RunProperties runPrp = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();

			DocumentFormat.OpenXml.Vml.Rectangle box = new DocumentFormat.OpenXml.Vml.Rectangle()
			{
				Id = GetNextShapeId_pm(),
				Style = styleField_pm + string.Format(System.Globalization.CultureInfo.InvariantCulture, "left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt",
					boundField_pm.Left, boundField_pm.Top, boundField_pm.Width, boundField_pm.Height)
			};

			pic.Append(box);

			if (colorData_pm.BackColor != System.Drawing.Color.Transparent)
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
				box.FillColor = MSWordDocument.ToHexBinaryRGB(colorData_pm.BackColor);
			}
			else
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			if (pf.border != null)
			{
				DrawBorder_pm(pic, box, boundField_pm, pf.border);
			}
			else
			{
				box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			string boxStyle = string.Empty;/// new text box info
			VerticalTextAnchor vTextAnchor = VerticalTextAnchor.top;
			DocumentFormat.OpenXml.Wordprocessing.JustificationValues txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left;

			SetTextAlign_pm(out vTextAnchor, out txtJustVal, txtData_pm.TextAlign);
			// For right-to-left text, only left justification is mirrored to right. Center and
			// right are kept as they are.
			if (txtData_pm.RightToLeft)
			{
				if (txtJustVal == DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left)
				{
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
				}
			}

			// Top is the VML default anchor, so it is left out of the style.
			if (vTextAnchor != VerticalTextAnchor.top)
			{
				boxStyle += string.Format("v-text-anchor:{0};", vTextAnchor);
			}

			// Up and Down add no layout flow, so those angles render unrotated.
			switch (txtData_pm.Angle)
			{
				case Angle.Up:
					break;

				case Angle.Left:
					boxStyle += "layout-flow:vertical;";
					break;

				case Angle.Down:
					break;

				case Angle.Right:
					boxStyle += "layout-flow:vertical;mso-layout-flow-alt:bottom-to-top;";
					break;
			}

			DocumentFormat.OpenXml.Vml.TextBox txtBox = new DocumentFormat.OpenXml.Vml.TextBox() { Inset = string.Format("{0}pt, 0pt, {0}pt, 0pt", cellMargin) };
			if (!Helper.IsNullString(boxStyle))
			{
				txtBox.Style = boxStyle;
			}

			DocumentFormat.OpenXml.Wordprocessing.TextBoxContent txtBoxContent = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();
			DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
			if (txtJustVal != DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left)
			{
                DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paraProp = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
                DocumentFormat.OpenXml.Wordprocessing.Justification justifyText = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = txtJustVal };
				paraProp.Append(justifyText);
				paragraph.Append(paraProp);
			}

			//Text
			System.Drawing.Font fontField = txtData_pm.Font;
			string txtFacename = fontField.Name;
			// Word font size is given in half-points, so 10.5pt becomes 21.
			int txtFontsize = (int)Math.Round((fontField.SizeInPoints * 2), 0);

			DocumentFormat.OpenXml.Wordprocessing.Run runText = new DocumentFormat.OpenXml.Wordprocessing.Run();
			DocumentFormat.OpenXml.Wordprocessing.RunProperties runTextProp = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
			runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = txtFacename, HighAnsi = txtFacename, EastAsia = txtFacename, ComplexScript = txtFacename });
			if ((fontField.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			{
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Bold());
			}

			if ((fontField.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			{
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Italic());
			}

			if ((fontField.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
			{
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Strike());
			}

			//Color
			if (colorData_pm.ForeColor != System.Drawing.Color.Black)
			{
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Color() { Val = MSWordDocument.ToHexBinaryRGB(colorData_pm.ForeColor).Value.Substring(1) });
			}

			runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = txtFontsize.ToString() });

			if ((fontField.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
			{
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Underline());
			}

			runText.Append(runTextProp);

			// Preserve keeps leading, trailing and repeated spaces in the formatted value.
			// Each line of the value is its own w:t, with a w:br between lines.
			string[] lines = TextBoxInfo.GetString(pf.Value, txtData_pm.OutputFormat).Replace("\r\n", "\n").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
					runText.Append(new DocumentFormat.OpenXml.Wordprocessing.Break());
				runText.Append(new DocumentFormat.OpenXml.Wordprocessing.Text(lines[i]) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
			}
			paragraph.Append(runText);

			txtBoxContent.Append(paragraph);
			txtBox.Append(txtBoxContent);
			box.Append(txtBox);

			parRun.Append(runPrp);
			parRun.Append(pic);

			para.Append(parRun);
		}

		/// <summary>
		/// A symmetric border is set on the box's own stroke. An asymmetric border switches the box
		/// stroke off and adds one VML line per visible side to the same picture. A side is skipped
		/// when its style is None or its colour is transparent.
		/// </summary>
		private static void DrawBorder_pm(DocumentFormat.OpenXml.Wordprocessing.Picture pic, DocumentFormat.OpenXml.Vml.Rectangle box, System.Drawing.RectangleF rect, Border border_pm)
		{
			#region /// Border ///
			DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
			string dashStyle = null;
			Single strokeWidth = 0.75f;

			if (Helper.IsSymmetric(border_pm))
			{
				#region /// Symmetric Border ///
				// For a symmetric border, the top side stands for all four, so None on top means
				// no border.
				if (border_pm.BorderTopStyle == BorderLineStyle.None)
				{
					box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
					return;
				}

				GetBorderStyle_pm(border_pm.BorderTopStyle, out strokeStyle, out dashStyle, out strokeWidth);
				box.StrokeWeight = ptSuffix_pm(strokeWidth);
				box.StrokeColor = MSWordDocument.ToHexBinaryRGB(border_pm.BorderTopColor);

                DocumentFormat.OpenXml.Vml.Stroke linStroke = new DocumentFormat.OpenXml.Vml.Stroke() { JoinStyle = DocumentFormat.OpenXml.Vml.StrokeJoinStyleValues.Miter };
				// A dash pattern and a line style are exclusive here. When a dash pattern is
				// present, the line style is left at its default.
				if (Helper.IsNullString(dashStyle))
				{
					linStroke.LineStyle = strokeStyle;
				}
				else
				{
					linStroke.DashStyle = dashStyle;
				}

				box.Append(linStroke);
				#endregion
			}
			else
			{
				#region /// Asymmetric Border ///
				box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);

				if (border_pm.BorderTopStyle != BorderLineStyle.None && border_pm.BorderTopColor != System.Drawing.Color.Transparent)
				{
					GetBorderStyle_pm(border_pm.BorderTopStyle, out strokeStyle, out dashStyle, out strokeWidth);
					DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, border_pm.BorderTopColor, new System.Drawing.PointF(rect.Left, rect.Top), new System.Drawing.PointF(rect.Right, rect.Top));
				}

				if (border_pm.BorderLeftStyle != BorderLineStyle.None && border_pm.BorderLeftColor != System.Drawing.Color.Transparent)
				{
					GetBorderStyle_pm(border_pm.BorderLeftStyle, out strokeStyle, out dashStyle, out strokeWidth);
					DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, border_pm.BorderLeftColor, new System.Drawing.PointF(rect.Left, rect.Top), new System.Drawing.PointF(rect.Left, rect.Bottom));
				}

				if (border_pm.BorderBottomStyle != BorderLineStyle.None && border_pm.BorderBottomColor != System.Drawing.Color.Transparent)
				{
					GetBorderStyle_pm(border_pm.BorderBottomStyle, out strokeStyle, out dashStyle, out strokeWidth);
					DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, border_pm.BorderBottomColor, new System.Drawing.PointF(rect.Left, rect.Bottom), new System.Drawing.PointF(rect.Right, rect.Bottom));
				}

				if (border_pm.BorderRightStyle != BorderLineStyle.None && border_pm.BorderRightColor != System.Drawing.Color.Transparent)
				{
					GetBorderStyle_pm(border_pm.BorderRightStyle, out strokeStyle, out dashStyle, out strokeWidth);
					// The right edge is drawn from bottom to top. Its direction does not change
					// how a solid line looks.
					DrawLine_pm(pic, strokeStyle, dashStyle, strokeWidth, border_pm.BorderRightColor, new System.Drawing.PointF(rect.Right, rect.Bottom), new System.Drawing.PointF(rect.Right, rect.Top));
				}

				#endregion
			}
			#endregion
		}

		/// <summary>
		/// This appends an absolutely positioned VML line to pic. Coordinates are page points,
		/// formatted with the invariant culture so that the decimal separator is always '.'.
		/// </summary>
		private static void DrawLine_pm(DocumentFormat.OpenXml.Wordprocessing.Picture pic, DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle_pm, string dashStyle_pm, Single strokeWidth_pm, System.Drawing.Color strokeColor_pm, System.Drawing.PointF from, System.Drawing.PointF to)
		{
			DocumentFormat.OpenXml.Vml.Line line = new DocumentFormat.OpenXml.Vml.Line()
			{
				Style = styleField_pm,
				From = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt,{1}pt", from.X, from.Y),
				To = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt,{1}pt", to.X, to.Y),
				Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false),
				StrokeWeight = ptSuffix_pm(strokeWidth_pm),
				StrokeColor = MSWordDocument.ToHexBinaryRGB(strokeColor_pm)
			};

            DocumentFormat.OpenXml.Vml.Stroke linStroke = new DocumentFormat.OpenXml.Vml.Stroke() { JoinStyle = DocumentFormat.OpenXml.Vml.StrokeJoinStyleValues.Miter };
			if (Helper.IsNullString(dashStyle_pm))
			{
				linStroke.LineStyle = strokeStyle_pm;
			}
			else
			{
				linStroke.DashStyle = dashStyle_pm;
			}

			line.Append(linStroke);
			pic.Append(line);
		}

		private static void DrawPolyLine_pm(DocumentFormat.OpenXml.Wordprocessing.Picture pic, DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle_pm, string dashStyle_pm, Single strokeWidth_pm, System.Drawing.Color strokeColor_pm, System.Drawing.PointF[] pts)
		{
			// Null or empty point arrays add nothing to pic.
			if (pts == null || pts.Length == 0)
			{
				return;
			}

			System.Text.StringBuilder pb = new System.Text.StringBuilder();
			System.Drawing.PointF pt;
			for (int i = 0; i < pts.Length; i++)
			{
				pt = pts[i];
				// Each point is written as "Xpt,Ypt " with a trailing space. For example, (10,
				// 20.5) becomes "10pt,20.5pt ".
				pb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt,{1}pt ", pt.X, pt.Y));
			}

			DocumentFormat.OpenXml.Vml.PolyLine line = new DocumentFormat.OpenXml.Vml.PolyLine()
			{
				Style = styleField_pm,
				Points = pb.ToString(),
				Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false),
				StrokeWeight = ptSuffix_pm(strokeWidth_pm),
				StrokeColor = MSWordDocument.ToHexBinaryRGB(strokeColor_pm)
			};

            DocumentFormat.OpenXml.Vml.Stroke linStroke = new DocumentFormat.OpenXml.Vml.Stroke() { JoinStyle = DocumentFormat.OpenXml.Vml.StrokeJoinStyleValues.Miter };
			if (Helper.IsNullString(dashStyle_pm))
			{
				linStroke.LineStyle = strokeStyle_pm;
			}
			else
			{
				linStroke.DashStyle = dashStyle_pm;
			}
			line.Append(linStroke);

			pic.Append(line);
		}

		/// <summary>
		/// This draws a rectangle or ellipse at the given bounds. It draws nothing when there is
		/// neither a visible line nor a fill. Any other ShapeStyle value still appends an empty
		/// picture run.
		/// </summary>
		private void DrawShape_pm(System.Drawing.RectangleF boundField_pm, ShapeStyle shapeStyle_pm, Single lineWeight_pm, LineStyle lineStyle_pm, System.Drawing.Color lineColor_pm, System.Drawing.Color fillColor_pm, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			bool hasLine = false;
			bool hasFill = false;

			if (lineStyle_pm != LineStyle.None && lineColor_pm != System.Drawing.Color.Transparent)
			{
				hasLine = true;
			}

			if (fillColor_pm != System.Drawing.Color.Transparent)
			{
				hasFill = true;
			}

			if (!hasLine && !hasFill)
			{
				return;
			}

			DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
			string dashStyle = null;
			DocumentFormat.OpenXml.Wordprocessing.Picture pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();

			GetLineStyle_pm(lineStyle_pm, out strokeStyle, out dashStyle);

            DocumentFormat.OpenXml.Vml.Stroke linStroke = new DocumentFormat.OpenXml.Vml.Stroke() { JoinStyle = DocumentFormat.OpenXml.Vml.StrokeJoinStyleValues.Miter };

			string boxStyle = styleField_pm + string.Format(System.Globalization.CultureInfo.InvariantCulture, "left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt",
				boundField_pm.Left, boundField_pm.Top, boundField_pm.Width, boundField_pm.Height);

			string strokeWeight = string.Empty;
			string strokeColor = string.Empty;
			string fillColor = string.Empty;

			if (hasLine)
			{
				if (Helper.IsNullString(dashStyle))
				{
					linStroke.LineStyle = strokeStyle;
				}
				else
				{
					linStroke.DashStyle = dashStyle;
				}

				strokeWeight = ptSuffix_pm(lineWeight_pm * .72f);
				strokeColor = MSWordDocument.ToHexBinaryRGB(lineColor_pm);
			}

			if (hasFill)
			{
				fillColor = MSWordDocument.ToHexBinaryRGB(fillColor_pm);
			}

			if (shapeStyle_pm == ShapeStyle.Rectangle)
			{
				#region /// Rectangle ///
				DocumentFormat.OpenXml.Vml.Rectangle box = new DocumentFormat.OpenXml.Vml.Rectangle();
				box.Style = boxStyle;

				if (hasLine)
				{
					box.StrokeWeight = strokeWeight;
					box.StrokeColor = strokeColor;
					box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
					box.Append(linStroke);
				}
				else
				{
					box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
				}

				if (hasFill)
				{
					box.FillColor = fillColor;
					box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
				}
				else
				{
					box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
				}
				pic.Append(box);
				#endregion
			}
			else if (shapeStyle_pm == ShapeStyle.Ellipse)
			{
				#region /// Ellipse ///
				DocumentFormat.OpenXml.Vml.Oval oval = new DocumentFormat.OpenXml.Vml.Oval();
				oval.Style = boxStyle;

				if (hasLine)
				{
					oval.StrokeWeight = strokeWeight;
					oval.StrokeColor = strokeColor;
					oval.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
					oval.Append(linStroke);
				}
				else
				{
					oval.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
				}

				if (hasFill)
				{
					oval.FillColor = fillColor;
					oval.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
				}
				else
				{
					oval.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
				}
				pic.Append(oval);
				#endregion
			}

			DocumentFormat.OpenXml.Wordprocessing.Run shape_run = new DocumentFormat.OpenXml.Wordprocessing.Run();
			shape_run.Append(pic);
			para.Append(shape_run);
		}

		/// <summary>
		/// This returns the cached image part for an image, or creates one. Cache keys are the
		/// image object's hash code or the lower-cased file path's hash, so the same instance or
		/// the same path (ignoring case) is embedded only once. RawFormat is never the
		/// ImageFormat.Jpeg instance, so every image is declared and stored as PNG (as
		/// Helper.SaveImageToStream_zm writes it).
		/// </summary>
		private ImagePart_zm GetImagePart(System.Drawing.Image image_pm, string imagPath_pm)
		{
			System.Drawing.Image image = null;
			ImagePart_zm part = null;
			bool disposeImage = false;

			try
			{
				int imageNameHash = 0;
				if (image_pm != null)
				{
					image = image_pm;
					imageNameHash = image_pm.GetHashCode();
				}
				else if (!Helper.IsNullString(imagPath_pm))
				{
					image = System.Drawing.Image.FromFile(imagPath_pm);
					// The path is lower-cased before hashing, so paths that differ only in case
					// share one part.
					imageNameHash = imagPath_pm.ToLowerInvariant().GetHashCode();
					// Images loaded from a file here are owned by this method and disposed in
					// finally. Caller-supplied images are never disposed here.
					disposeImage = true;
				}

				if (image != null)
				{
					if (imageParts_pm.ContainsKey(imageNameHash))
					{
						part = imageParts_pm[imageNameHash];
					}
					else
					{
						part = new ImagePart_zm(GetNextResId_pm(), image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution, image.RawFormat == System.Drawing.Imaging.ImageFormat.Jpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);

						imageParts_pm.Add(imageNameHash, part);

						ImagePart imgPart = _mainDocPart_pm.AddNewPart<ImagePart>(image.RawFormat == System.Drawing.Imaging.ImageFormat.Jpeg ? "image/jpeg" : "image/png", part.Id);
						System.IO.Stream imageStream_pm = Helper.SaveImageToStream_zm(image);
						if (imageStream_pm == null)
						{
							return null;
						}

						// The stream is rewound because saving leaves its position at the end, and
						// FeedData reads from the current position.
						imageStream_pm.Position = 0;
						imgPart.FeedData(imageStream_pm);

						imageStream_pm.Close();
						imageStream_pm.Dispose();
					}
				}
			}
			catch
			{
				part = null;
			}
			finally
			{
				if (image != null && disposeImage)
					image.Dispose();
			}

			return part;
		}

		/// <summary>
		/// This places a picture inline inside a VML text box, so it can be aligned within the
		/// field's absolute bounds. The computed size in points decides the drawing extent. A
		/// missing image part or a zero width or height adds nothing.
		/// </summary>
		private void DrawImageBox_pm(System.Drawing.RectangleF boundField_pm, PageField pf, ref System.Drawing.Image image_pm, string imagPath_pm, PictureAlignment pa_pm, SizeMode sm_pm,
			System.Drawing.Color bc_pm, bool barAutoSize_pm, bool barFlipWH_pm, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			VerticalTextAnchor vTextAnchor = VerticalTextAnchor.top;
			DocumentFormat.OpenXml.Wordprocessing.JustificationValues txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left;
			ImagePart_zm image = GetImagePart(image_pm, imagPath_pm);

			if (image == null)
			{
				return;
			}

			bool isSet = false;
			Single bcW = 0;
			Single bcH = 0;
			// A barcode without AutoSize keeps its natural size but is clamped along its length
			// axis. Width is clamped for top or bottom orientation and height otherwise. After
			// clamping, the size mode is not applied.
			if (pf.Type == ControlType.Barcode && !barAutoSize_pm)
			{
				bcW = image.Width * 72f / image.DpiX;
				bcH = image.Height * 72f / image.DpiY;

				if (!barFlipWH_pm)
				{
					if (bcW > boundField_pm.Width)
					{
						bcW = boundField_pm.Width;
						isSet = true;
					}
				}
				else
				{
					if (bcH > boundField_pm.Height)
					{
						bcH = boundField_pm.Height;
						isSet = true;
					}
				}
			}

			if (!isSet)
			{
				if (sm_pm == SizeMode.Stretch)
				{
					bcW = boundField_pm.Width;
					bcH = boundField_pm.Height;
				}
				else if (sm_pm == SizeMode.Squeeze)
				{
					bcH = boundField_pm.Height;
					bcW = boundField_pm.Height * image.Width / image.Height;
					if (bcW > boundField_pm.Width)
					{
						bcW = boundField_pm.Width;
						bcH = boundField_pm.Width * image.Height / image.Width;
					}

					vTextAnchor = VerticalTextAnchor.middle;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center;
				}
				else
				{
					// Normal size is the physical size from pixels and dpi. For example, 96 px at
					// 96 dpi gives 72pt. Alignment then positions the image inside the box.
					bcW = image.Width * 72f / image.DpiX;
					bcH = image.Height * 72f / image.DpiY;
					SetPicAlign_pm(out vTextAnchor, out txtJustVal, pa_pm);
				}
			}

			if (bcW == 0 || bcH == 0)
			{
				return;
			}

			#region /// Word 2007 ///

			string objName;
			if (!Helper.IsNullString(pf.Name))
			{
				objName = pf.Name;
			}
			else
			{
				objName = string.Empty;
			}

			// The size is converted from points to EMU at 12700 per point, so 72pt becomes 914400.
			int cx = MSWordDocument.PointToEMU(bcW);
			int cy = MSWordDocument.PointToEMU(bcH);

			DocumentFormat.OpenXml.Wordprocessing.Drawing img_drawing = new DocumentFormat.OpenXml.Wordprocessing.Drawing(

				new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = cx, Cy = cy },

                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
					{
						LeftEdge = 0L,
						TopEdge = 0L,
						RightEdge = 0L,
						BottomEdge = 0L
					},

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties()
					{
						Id = (DocumentFormat.OpenXml.UInt32Value)_shapeId_pm++,
						Name = "Pic-" + objName
					},

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
									new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),

                    new DocumentFormat.OpenXml.Drawing.Graphic(
                        new DocumentFormat.OpenXml.Drawing.GraphicData(
                            new DocumentFormat.OpenXml.Drawing.Pictures.Picture(

                                new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties()
									{
                                        Id = (DocumentFormat.OpenXml.UInt32Value)0U,
										Name = string.Format("{0}.{1}", objName, image.ImageFormat != System.Drawing.Imaging.ImageFormat.Jpeg ? ".png" : ".jpg")
									},

									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),

								new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(

									new DocumentFormat.OpenXml.Drawing.Blip(
										new DocumentFormat.OpenXml.Drawing.BlipExtensionList(
											new DocumentFormat.OpenXml.Drawing.BlipExtension()
											{
												Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}"
											})
										)
									{
										Embed = image.Id
									},

									new DocumentFormat.OpenXml.Drawing.Stretch(
										new DocumentFormat.OpenXml.Drawing.FillRectangle())),

								new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                    new DocumentFormat.OpenXml.Drawing.Transform2D(

                                        new DocumentFormat.OpenXml.Drawing.Offset()
										{
											X = 0L,
											Y = 0L
										},

                                        new DocumentFormat.OpenXml.Drawing.Extents()
										{
											Cx = cx,
											Cy = cy
                                        }),

                                    new DocumentFormat.OpenXml.Drawing.PresetGeometry(
										new DocumentFormat.OpenXml.Drawing.AdjustValueList())
									{
                                        Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle
									}))

						)
						{
							Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"
						}
					)
				)
				{
					DistanceFromTop = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromBottom = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromLeft = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromRight = (DocumentFormat.OpenXml.UInt32Value)0U
				}
			);
			#endregion

			DocumentFormat.OpenXml.Wordprocessing.Run parRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
			DocumentFormat.OpenXml.Wordprocessing.RunProperties runPrp = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
			DocumentFormat.OpenXml.Wordprocessing.Picture pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();

			DocumentFormat.OpenXml.Vml.Rectangle box = new DocumentFormat.OpenXml.Vml.Rectangle()
			{
				Id = GetNextShapeId_pm(),
				Style = styleField_pm + string.Format(System.Globalization.CultureInfo.InvariantCulture, "left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt",
					boundField_pm.Left, boundField_pm.Top, boundField_pm.Width, boundField_pm.Height)
			};

			pic.Append(box);

			if (bc_pm != System.Drawing.Color.Transparent)
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
				box.FillColor = MSWordDocument.ToHexBinaryRGB(bc_pm);
			}
			else
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			if (pf.border != null)
			{
				DrawBorder_pm(pic, box, boundField_pm, pf.border);
			}
			else
			{
				box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			string boxStyle = string.Empty; // new image info
			if (vTextAnchor != VerticalTextAnchor.top)
			{
				boxStyle += string.Format("v-text-anchor:{0};", vTextAnchor);
			}

			// There is no inset, so the picture can fill the whole field.
			DocumentFormat.OpenXml.Vml.TextBox txtBox = new DocumentFormat.OpenXml.Vml.TextBox() { Inset = "0pt, 0pt, 0pt, 0pt" };
			if (!Helper.IsNullString(boxStyle))
			{
				txtBox.Style = boxStyle;
			}

			DocumentFormat.OpenXml.Wordprocessing.TextBoxContent txtBoxContent = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();
			DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();

			if (txtJustVal != DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left)
			{
				DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paraProp = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
                DocumentFormat.OpenXml.Wordprocessing.Justification justifyText = new DocumentFormat.OpenXml.Wordprocessing.Justification()
				{
					Val = txtJustVal
				};

				paraProp.Append(justifyText);
				paragraph.Append(paraProp);
			}

            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(img_drawing));

			txtBoxContent.Append(paragraph);
			txtBox.Append(txtBoxContent);
			box.Append(txtBox);

			parRun.Append(runPrp);
			parRun.Append(pic);
			para.Append(parRun);
		}

		/// <summary>
		/// This draws a check box as a fixed 13x13 image, checked or unchecked, followed by the
		/// caption. For right-to-left text the caption is placed before the image. Both images are
		/// built and embedded once per exported document and then reused.
		/// </summary>
		private void DrawCheckBox_pm(System.Drawing.RectangleF boundField_pm, CheckBoxField cbxField_pm, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			#region /// Creating of Check image
			if (_checkImgPart_pm == null)
			{
				System.Drawing.Bitmap checkBmp = new System.Drawing.Bitmap(13, 13, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				obtaDexGraphics_zm.DrawCheckBitmap(ref checkBmp);
				// The rectangle is drawn to 12 because DrawRectangle covers width+1 pixels, so
				// 0..12 fills exactly the 13-pixel bitmap.
				System.Drawing.Graphics.FromImage(checkBmp).DrawRectangle(System.Drawing.Pens.Black, 0, 0, 12, 12);
				_checkImgPart_pm = GetImagePart(checkBmp, null);
			}

			if (_noCheckImgPart_pm == null)
			{
				System.Drawing.Bitmap noCheckBmp = new System.Drawing.Bitmap(13, 13, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				noCheckBmp.MakeTransparent();
				System.Drawing.Graphics.FromImage(noCheckBmp).DrawRectangle(System.Drawing.Pens.Black, 0, 0, 12, 12);
				_noCheckImgPart_pm = GetImagePart(noCheckBmp, null);
			}
			#endregion

			int cellMargin = 2;
			bool rt2lt = cbxField_pm.textdata.RightToLeft;
			VerticalTextAnchor vTextAnchor = VerticalTextAnchor.middle;
            DocumentFormat.OpenXml.Wordprocessing.JustificationValues txtJustVal = rt2lt ? DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right : DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left;

			ImagePart_zm image = null;
			if (cbxField_pm.Checked)
			{
				image = _checkImgPart_pm;
			}
			else
			{
				image = _noCheckImgPart_pm;
			}

			// Its size in points comes from the image's pixels and dpi. For example, 13 px at 96
			// dpi gives 9.75pt.
			Single bcW = image.Width * 72 / image.DpiX;
			Single bcH = image.Height * 72 / image.DpiY;

			string objName;
			if (!Helper.IsNullString(cbxField_pm.Name))
			{
				objName = cbxField_pm.Name;
			}
			else
			{
				objName = string.Empty;
			}

			int cx = MSWordDocument.PointToEMU(bcW);
			int cy = MSWordDocument.PointToEMU(bcH);

			DocumentFormat.OpenXml.Wordprocessing.Drawing img_drawing = new DocumentFormat.OpenXml.Wordprocessing.Drawing(

				new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = cx, Cy = cy },

                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
					{
						LeftEdge = 0L,
						TopEdge = 0L,
						RightEdge = 0L,
						BottomEdge = 0L
					},

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties()
					{
						Id = (DocumentFormat.OpenXml.UInt32Value)_shapeId_pm++,
						Name = "Pic-" + objName
					},

					new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
									new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),

                    new DocumentFormat.OpenXml.Drawing.Graphic(

                        new DocumentFormat.OpenXml.Drawing.GraphicData(
                            new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                                new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties()
									{
                                        Id = (DocumentFormat.OpenXml.UInt32Value)0U,
										Name = string.Format("{0}.{1}", objName, image.ImageFormat != System.Drawing.Imaging.ImageFormat.Jpeg ? ".png" : ".jpg")
									},

									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),

								new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(

									new DocumentFormat.OpenXml.Drawing.Blip(
										new DocumentFormat.OpenXml.Drawing.BlipExtensionList(
											new DocumentFormat.OpenXml.Drawing.BlipExtension()
											{
												Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}"
											})
										)
									{
										Embed = image.Id
									},

									new DocumentFormat.OpenXml.Drawing.Stretch(
										new DocumentFormat.OpenXml.Drawing.FillRectangle())),

								new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                    new DocumentFormat.OpenXml.Drawing.Transform2D(

                                        new DocumentFormat.OpenXml.Drawing.Offset()
										{
											X = 0L,
											Y = 0L
										},

                                        new DocumentFormat.OpenXml.Drawing.Extents()
										{
											Cx = cx,
											Cy = cy
                                        }),

                                    new DocumentFormat.OpenXml.Drawing.PresetGeometry(
										new DocumentFormat.OpenXml.Drawing.AdjustValueList())
									{
                                        Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle
									}))

						)
						{
							Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"
						}
					)
				)
				{
					DistanceFromTop = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromBottom = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromLeft = (DocumentFormat.OpenXml.UInt32Value)0U,
					DistanceFromRight = (DocumentFormat.OpenXml.UInt32Value)0U
				}
			);

			ColorData cd = cbxField_pm.colordata;

			DocumentFormat.OpenXml.Wordprocessing.Run parRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
			DocumentFormat.OpenXml.Wordprocessing.RunProperties runPrp = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
			DocumentFormat.OpenXml.Wordprocessing.Picture pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();

			DocumentFormat.OpenXml.Vml.Rectangle box = new DocumentFormat.OpenXml.Vml.Rectangle()
			{
				Id = GetNextShapeId_pm(),
				Style = styleField_pm + string.Format(System.Globalization.CultureInfo.InvariantCulture, "left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt",
					boundField_pm.Left, boundField_pm.Top, boundField_pm.Width, boundField_pm.Height),
			};

			pic.Append(box);

			if (cd.BackColor != System.Drawing.Color.Transparent)
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
				box.FillColor = MSWordDocument.ToHexBinaryRGB(cd.BackColor);
			}
			else
			{
				box.Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			if (cbxField_pm.border != null)
			{
				DrawBorder_pm(pic, box, boundField_pm, cbxField_pm.border);
			}
			else
			{
				box.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
			}

			string boxStyle = string.Empty; // new image info
			if (vTextAnchor != VerticalTextAnchor.top)
			{
				boxStyle += string.Format("v-text-anchor:{0};", vTextAnchor);
			}

			DocumentFormat.OpenXml.Vml.TextBox txtBox = new DocumentFormat.OpenXml.Vml.TextBox() { Inset = string.Format("{0}pt, {0}pt, {0}pt, {0}pt", cellMargin) };
			if (!Helper.IsNullString(boxStyle))
			{
				txtBox.Style = boxStyle;
			}

			DocumentFormat.OpenXml.Wordprocessing.TextBoxContent txtBoxContent = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();
			DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();

			if (txtJustVal != DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left)
			{
                DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paraProp = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
                DocumentFormat.OpenXml.Wordprocessing.Justification justifyText = new DocumentFormat.OpenXml.Wordprocessing.Justification()
				{
					Val = txtJustVal
				};

				paraProp.Append(justifyText);
				paragraph.Append(paraProp);
			}

            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(img_drawing));
			string cbxText = cbxField_pm.checkdata.Text;

			//Text
			if (!Helper.IsNullString(cbxText))
			{
				System.Drawing.Font fontField = cbxField_pm.textdata.Font;
				string txtFacename = fontField.Name;
				int txtFontsize = (int)Math.Round((fontField.SizeInPoints * 2), 0);

                DocumentFormat.OpenXml.Wordprocessing.Run runText = new DocumentFormat.OpenXml.Wordprocessing.Run();
                DocumentFormat.OpenXml.Wordprocessing.RunProperties runTextProp = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
				runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = txtFacename, HighAnsi = txtFacename, EastAsia = txtFacename, ComplexScript = txtFacename });
				if ((fontField.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
				{
					runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Bold());
				}

				if ((fontField.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
				{
					runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Italic());
				}

				if ((fontField.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
				{
					runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Strike());
				}

				//Color
				if (cd.ForeColor != System.Drawing.Color.Black)
				{
					runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Color() { Val = MSWordDocument.ToHexBinaryRGB(cd.ForeColor).Value.Substring(1) });
				}

                runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = txtFontsize.ToString() });

				if ((fontField.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
				{
					runTextProp.Append(new DocumentFormat.OpenXml.Wordprocessing.Underline());
				}

				runText.Append(runTextProp);

                DocumentFormat.OpenXml.Wordprocessing.Text txt = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
				txt.Text = cbxText;

				runText.Append(txt);

				if (rt2lt)
				{
					// Inserting at index 0 places the caption before the image run for
					// right-to-left check boxes.
					paragraph.InsertAt(runText, 0);
				}
				else
				{
					paragraph.Append(runText);
				}
			}

			txtBoxContent.Append(paragraph);
			txtBox.Append(txtBoxContent);
			box.Append(txtBox);

			parRun.Append(runPrp);
			parRun.Append(pic);

			para.Append(parRun);
		}

		/// <summary>
		/// This maps report line styles onto VML. Styles with no case, including Solid, keep the
		/// Single line style and no dash pattern.
		/// </summary>
		private static void GetLineStyle_pm(LineStyle lineStyle_pm, out DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle_pm, out string dashStyle_pm)
		{
			strokeStyle_pm = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
			dashStyle_pm = null;
			switch (lineStyle_pm)
			{
				case LineStyle.Dot:
					dashStyle_pm = "3 1";
					break;

				case LineStyle.Dash:
					dashStyle_pm = "dash";
					break;

				case LineStyle.DashDot:
					dashStyle_pm = "dashDot";
					break;

				case LineStyle.DashDotDot:
					dashStyle_pm = "dashDotDot";
					break;
			}
		}

		/// <summary>
		/// This maps border styles onto the nearest VML stroke. Unlisted styles give a solid 0.75pt
		/// line. Several compound styles reuse dash patterns or ThinThin at 1pt.
		/// </summary>
		private static void GetBorderStyle_pm(BorderLineStyle lineStyle_pm, out DocumentFormat.OpenXml.Vml.StrokeLineStyleValues strokeStyle_pm, out string dashStyle_pm, out Single strokeWidth_pm)
		{
			strokeStyle_pm = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.Single;
			dashStyle_pm = null;
			strokeWidth_pm = 0.75f;

			switch (lineStyle_pm)
			{
				case BorderLineStyle.Double:
					strokeWidth_pm = 1.0f;
					break;

				case BorderLineStyle.ExThickTnThin:
					strokeWidth_pm = 1.25f;
					break;

				case BorderLineStyle.Dash:
					dashStyle_pm = "dash";
					break;

				case BorderLineStyle.DashDot:
					dashStyle_pm = "dashDot";
					break;

				case BorderLineStyle.DashDotStroked:
					strokeWidth_pm = 1.0f;
					dashStyle_pm = "3 1";
					break;

				case BorderLineStyle.DashDotDot:
					dashStyle_pm = "dashDotDot";
					break;

				case BorderLineStyle.Dot:
					dashStyle_pm = "3 1";
					break;

				case BorderLineStyle.Thick:
					strokeStyle_pm = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.ThinThin;
					break;

				case BorderLineStyle.ThinThickSmallGap:
					strokeWidth_pm = 1.0f;
					strokeStyle_pm = DocumentFormat.OpenXml.Vml.StrokeLineStyleValues.ThinThin;
					break;

				case BorderLineStyle.Triple:
					strokeWidth_pm = 1.0f;
					dashStyle_pm = "dash";
					break;

				case BorderLineStyle.ThinThickMedGap:
					strokeWidth_pm = 1.0f;
					dashStyle_pm = "dashDot";
					break;

				case BorderLineStyle.ThinThickLargeGap:
					strokeWidth_pm = 1.0f;
					dashStyle_pm = "dashDotDot";
					break;
			}
		}

		/// <summary>
		/// This is a borderless filled rectangle used for row and cross-section backgrounds. It is
		/// appended to para before the contents it sits behind.
		/// </summary>
		private void FillRectangle_pm(System.Drawing.RectangleF boundField_pm, System.Drawing.Color fillColor_pm, ref DocumentFormat.OpenXml.Wordprocessing.Paragraph para)
		{
			DocumentFormat.OpenXml.Wordprocessing.Run bkRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
			DocumentFormat.OpenXml.Wordprocessing.Picture pic = new DocumentFormat.OpenXml.Wordprocessing.Picture();

			DocumentFormat.OpenXml.Vml.Rectangle bgRect = new DocumentFormat.OpenXml.Vml.Rectangle()
			{
				Id = GetNextShapeId_pm(),
				Style = styleField_pm + string.Format(System.Globalization.CultureInfo.InvariantCulture, "left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt", boundField_pm.Left, boundField_pm.Top, boundField_pm.Width, boundField_pm.Height),
				Filled = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true),
				FillColor = MSWordDocument.ToHexBinaryRGB(fillColor_pm),
				Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false)
			};

			pic.Append(bgRect);
			bkRun.Append(pic);
			para.Append(bkRun);
		}

		/// <summary>
		/// This maps ContentAlignment to a VML vertical anchor and a paragraph justification.
		/// TopLeft and any unlisted value give top and left.
		/// </summary>
		private static void SetTextAlign_pm(out VerticalTextAnchor vTextAnchor, out DocumentFormat.OpenXml.Wordprocessing.JustificationValues txtJustVal, System.Drawing.ContentAlignment txtAlign)
		{
			vTextAnchor = VerticalTextAnchor.top;
			txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left;

			switch (txtAlign)
			{
				case System.Drawing.ContentAlignment.TopCenter:
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center;
					break;
				case System.Drawing.ContentAlignment.TopRight:
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
					break;
				case System.Drawing.ContentAlignment.MiddleLeft:
					vTextAnchor = VerticalTextAnchor.middle;
					break;
				case System.Drawing.ContentAlignment.MiddleCenter:
					vTextAnchor = VerticalTextAnchor.middle;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center;
					break;
				case System.Drawing.ContentAlignment.MiddleRight:
					vTextAnchor = VerticalTextAnchor.middle;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
					break;
				case System.Drawing.ContentAlignment.BottomLeft:
					vTextAnchor = VerticalTextAnchor.bottom;
					break;
				case System.Drawing.ContentAlignment.BottomCenter:
					vTextAnchor = VerticalTextAnchor.bottom;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center;
					break;
				case System.Drawing.ContentAlignment.BottomRight:
					vTextAnchor = VerticalTextAnchor.bottom;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
					break;
			}
		}

		/// <summary>
		/// Only the listed picture alignments change the defaults. Any other value is placed at
		/// top-left.
		/// </summary>
		private static void SetPicAlign_pm(out VerticalTextAnchor vTextAnchor, out DocumentFormat.OpenXml.Wordprocessing.JustificationValues txtJustVal, PictureAlignment picAlign)
		{
			vTextAnchor = VerticalTextAnchor.top;
			txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left;

			switch (picAlign)
			{
				case PictureAlignment.TopCenter:
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center;
					break;

				case PictureAlignment.TopRight:
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
					break;

				case PictureAlignment.BottomLeft:
					vTextAnchor = VerticalTextAnchor.bottom;
					break;

				case PictureAlignment.BottomRight:
					vTextAnchor = VerticalTextAnchor.bottom;
					txtJustVal = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right;
					break;
			}
		}

		private void SetPackageProperties_pm()
		{
			wordDocument.PackageProperties.Creator = "Data-Reports.NET";
			if (!Helper.IsNullString(_title_pm))
			{
				wordDocument.PackageProperties.Title = _title_pm;
			}

			if (!Helper.IsNullString(_subject_pm))
			{
				wordDocument.PackageProperties.Subject = _subject_pm;
			}
		}
		#endregion

		#region /// Conversion Methods ///
		/// <summary>
		/// This formats a number with the invariant culture and adds "pt", so 0.75 becomes "0.75pt"
		/// in every locale.
		/// </summary>
		internal static string ptSuffix_pm(Single val)
		{
			return val.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
		}

		/// <summary>
		/// There are 1440 twips to the inch, and the cast truncates. For example, 8.5in gives
		/// 12240. A negative input must not reach the UInt32 variant.
		/// </summary>
		internal static DocumentFormat.OpenXml.UInt32Value InchToTWIP_UInt32(Single val)
		{
			return (UInt32)(1440 * val);
		}

		internal static DocumentFormat.OpenXml.Int32Value InchToTWIP_Int32(Single val)
		{
			return (Int32)(1440 * val);
		}

		/// <summary>
		/// There are 20 twips to the point, so 10pt gives 200.
		/// </summary>
		internal static DocumentFormat.OpenXml.UInt32Value PointToTWIP_UInt32(Single val)
		{
			return (UInt32)(20 * val);
		}

		internal static DocumentFormat.OpenXml.Int32Value PointToTWIP_Int32(Single val)
		{
			return (Int32)(20 * val);
		}

		/// <summary>
		/// Alpha is dropped. For example, an ARGB of (128, 255, 0, 128) gives "#FF0080".
		/// </summary>
		internal static DocumentFormat.OpenXml.StringValue ToHexBinaryRGB(System.Drawing.Color c)
		{
			return DocumentFormat.OpenXml.StringValue.FromString("#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
		}

		/// <summary>
		/// There are 914400 EMU to the inch, truncated to int. Inputs beyond about 2348 inches
		/// overflow int.
		/// </summary>
		internal static int InchToEMU(Single val)
		{
			return (int)(914400 * val);
		}

		internal static int PointToEMU(Single val)
		{
			return (int)(12700 * val);
		}
		#endregion
	}
}
