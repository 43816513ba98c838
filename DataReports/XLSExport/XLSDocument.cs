/*
 * Writes a laid-out report to an Excel workbook through the Open XML SDK by turning each field's
 * position into a grid of columns and rows. Export_pm first collects every field edge of the
 * report design into one sorted list of column boundaries. It then builds per-section templates
 * that map each field name to a column index, a span and a starting cell style. Pages are walked
 * in order: each top-level section gets its own row boundaries, sheet rows and blank cells, and
 * its fields fill cells, merges, pictures and shapes at the matching grid positions. Fonts, fills,
 * borders, number formats and cell formats build up in shared collections and reach the stylesheet
 * only after rendering, followed by the merge list.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Color = System.Drawing.Color;
using Excel = DocumentFormat.OpenXml.Spreadsheet;

namespace DataReports.XLSExport
{
	/// <summary>
	/// Defines properties of an Excel document.
	/// </summary>
	public class XLSDocument
	{
		/// <summary>
		/// Gets or sets the title of Excel document.
		/// </summary>
		public string Title { get { return _title_pm; } set { _title_pm = value; } }
		
		/// <summary>
		/// Gets or sets the subject of Excel document.
		/// </summary>
		public string Subject { get { return _subject_pm; } set { _subject_pm = value; } }
		
		/// <summary>
		/// Gets or sets whether the output document when exporting as Excel contains multiple pages or not.
		/// </summary>
		public bool IsMultiPage { get { return _ismultipage_pm; } set { _ismultipage_pm = value; } }

		/// <summary>
		/// Report read by the parameterless GetColSizes_pm overload.
		/// </summary>
		private Document doc_pm;
		/// <summary>
		/// Style collections created by IntializeStyles_pm and extended while styles are built; the
		/// position of an entry in its collection is the id cell formats refer to, so entries are
		/// only appended.
		/// </summary>
		private Fonts styleFonts_pm;
		private Fills styleFills_pm;
		private Borders styleBorders_pm;
		private NumberingFormats styleNumberFormats_pm;
		private CellFormats styleCellFormats_pm;
		/// <summary>
		/// Workbook sheet id counter; AddNewSheet_pm raises it before use, so the first sheet gets
		/// id 1.
		/// </summary>
		private uint sheetId_pm = 0;
		ExcelExportSettings excelSettings_pm = new ExcelExportSettings();
		private string _title_pm;
		private string _subject_pm;
		private bool _ismultipage_pm;
		/// <summary>
		/// Sorted horizontal boundaries in report units. Sheet column n spans colWidths_pm[n-1] to
		/// colWidths_pm[n], so the list holds one more entry than there are columns.
		/// </summary>
		List<float> colWidths_pm = new List<float>();
		/// <summary>
		/// Vertical boundaries of the section being rendered, rebuilt for each top-level section;
		/// row k of that section spans entries k-1 to k.
		/// </summary>
		List<float> rowHeights_pm = new List<float>();
		/// <summary>
		/// Tolerance used both to drop boundaries closer than this when finalising the lists and to
		/// match a field edge to a boundary in SetColIdxSpan_pm and SetRowIdxSpan_pm.
		/// </summary>
		float minColWidth_pm = 0.01f;

		/// <summary>
		/// Package parts and elements set in Export_pm and AddNewSheet_pm and shared by every
		/// rendering helper, so those helpers only work while an export is running.
		/// </summary>
		private SpreadsheetDocument spreadsheetDocument;
		private WorkbookStylesPart workbookStylesPart;
		private WorkbookPart workbookpart;
		private Sheets sheets;
		private SharedStringTablePart shareStringPart;
		private WorksheetPart worksheetPart;
		private Worksheet worksheet;
		private SheetData sheetData;
		private Sheet curSheet;
		private DrawingsPart wsDrawingsPart;
		/// <summary>
		/// Fonts already added to styleFonts_pm, keyed by the combined hash of font and fore color,
		/// so repeated text styles reuse one font id.
		/// </summary>
		Dictionary<int, XlsFont> xlsFonts_pm = new Dictionary<int, XlsFont>();
		/// <summary>
		/// For each label or text box, the depth by which a field starting below it overlaps it;
		/// SetPFSizers_pm fills it and GetPFSizer_pm reads it.
		/// </summary>
		Dictionary<PageField, float> pfRowSizer_pm = new Dictionary<PageField, float>();

		/// <summary>
		/// Smallest extent given to a zero-width or zero-height item, and the size of the thin
		/// extra columns and rows cut beside cross-section edges.
		/// </summary>
		private static float MIN_ROW_COL_SIZE = 0.0277f;
		/// <summary>
		/// Multiplier from report units to Excel column width units, used in AddNewSheet_pm.
		/// </summary>
		private static float DEFAULT_CHARACTER_WIDTH = 13.7109f;

		/// <summary>
		/// Gets PageField row sizer.
		/// </summary>
		private float GetPFSizer_pm(PageField pf)
		{
			// Returns 0 for a null field, for types other than label and text box, and for fields
			// with no recorded overlap, so callers can subtract the result without checks.
			float rowSizer = 0;

			if (pf != null)
			{
				if (pf.Type == ControlType.Label || pf.Type == ControlType.TextBox)
				{
					if (pfRowSizer_pm.ContainsKey(pf))
						rowSizer = pfRowSizer_pm[pf];
				}
			}

			return rowSizer;
		}

		/// <summary>
		/// Sets PageFields row sizers.
		/// </summary>
		private void SetPFSizers_pm(PageRow PRow_pm)
		{
			// A missing or empty row has nothing to measure.
			if (PRow_pm == null || PRow_pm.PFields.Count == 0)
				return;
			
			PageFields pfs = PRow_pm.PFields;
			ControlType pfType, pfTypeCurrent;
			float x2, y2;
			PageField pf = null;
			PageField pfCurrent = null;
			// Works on a sorted copy so the row's own field order is left as is; the early break
			// in the inner loop depends on the order PFSortTop gives, with later entries starting
			// no higher.
			List<PageField> pfListSorted = new List<PageField>(pfs.GetFields());
			pfListSorted.Sort(new PFSortTop());
			// The last field has no later field to compare against, so its inner loop does not
			// run, but it is still visited in case it is a subreport.
			int loopTo = pfListSorted.Count;
			int itemsCount = pfListSorted.Count;
			
			for (int pfIdx = 0; pfIdx < loopTo; pfIdx++)
			{
				pf = pfListSorted[pfIdx];
				pfType = pf.Type;

				if (pfType == ControlType.Label || pfType == ControlType.TextBox)
				{
					for (int pfCurrentIdx = pfIdx + 1; pfCurrentIdx < itemsCount; pfCurrentIdx++)
					{
						pfCurrent = pfListSorted[pfCurrentIdx];
						pfTypeCurrent = pfCurrent.Type;
						// Bottom and right edges of the upper field; they depend only on pf and
						// are recomputed for each candidate.
						y2 = pf.Y + pf.Height;
						x2 = pf.X + pf.Width;

						// Once a later field starts at or below pf's bottom, the scan for pf
						// stops.
						if (pfCurrent.Y >= y2)
							break;
						else if (pfTypeCurrent == ControlType.Label || pfTypeCurrent == ControlType.TextBox)
						{
							// The candidate starts below pf's top and its horizontal span overlaps
							// pf's; the overlap depth y2 - pfCurrent.Y is kept and the largest
							// wins. Example: pf at Y 1.0 with height 0.5 and a field at Y 1.3
							// overlapping in X give a sizer of 0.2, so pf's bottom row boundary
							// moves up to 1.3.
							if (pfCurrent.Y > pf.Y && pfCurrent.X < x2 && (pfCurrent.X >= pf.X || (pfCurrent.X + pfCurrent.Width) > pf.X))
							{
								if (pfRowSizer_pm.ContainsKey(pf))
								{
									float currentPFSizeHeight = pfRowSizer_pm[pf];
									float pfSizerheight = y2 - pfCurrent.Y;
									if (pfSizerheight > currentPFSizeHeight)
										pfRowSizer_pm[pf] = pfSizerheight;
								}
								else
									pfRowSizer_pm.Add(pf, y2 - pfCurrent.Y);
							}
						}
					}
				}
				
				// Subreport fields hold their own rendered rows; each is measured recursively into
				// the same pfRowSizer_pm so overlapping subreport fields are shortened too.
				if (pfType == ControlType.ReportSummary)
				{
					PageSRField srPF = (PageSRField)pf; 
					PageRowCollection prw = srPF.pageRows;
					int prwCount = prw.Count;
					
					for (int prowIdx = 0; prowIdx < prwCount; prowIdx++)
					{
						SetPFSizers_pm(prw.Item(prowIdx));
					}
				}
			}
		}

		/// <summary>
		/// Builds the raw column boundary list for the whole report from doc_pm: the left edge 0,
		/// the report width, then every section's field edges. It appends without clearing
		/// colWidths_pm, and FinalColSizes_pm must run afterwards to sort and thin the list.
		/// </summary>
		private void GetColSizes_pm()
		{
			colWidths_pm.Add(0);
			colWidths_pm.Add(doc_pm.ReportWidth);

			GetColSizes_pm(doc_pm.mReportHeader, 0);
			GetColSizes_pm(doc_pm.mPageHeader, 0);

			int loopTo = doc_pm.mPageRows.Count;

			for (int mPRowIdx = 0; mPRowIdx < loopTo; mPRowIdx++)
				GetColSizes_pm(doc_pm.mPageRows[mPRowIdx], 0);

			GetColSizes_pm(doc_pm.mPageFooter, 0);
			GetColSizes_pm(doc_pm.mReportFooter, 0);
		}

		/// <summary>
		/// Adds the left and right edge of every field in a design section to colWidths_pm, shifted
		/// by delX, and recurses into subreports with the subreport field's absolute left edge as
		/// the new shift. A field of width 0 still gets a column MIN_ROW_COL_SIZE wide so it can be
		/// addressed.
		/// </summary>
		private void GetColSizes_pm(mainPageRow mPRow_pm, float delX)
		{
			if (mPRow_pm == null)
				return;
			
			PageRow PRow = mPRow_pm.PRow;
			mainPageField[] mPFields = mPRow_pm.mPageFields;
			// Multi-column detail sections repeat each field once per column; the extra copies are
			// read from colBoundData.
			bool isMultiCol = PRow.Type == SectionType.Detail && PRow.Info.D.MultiColumn.ColumnCount > 0;
			ControlType pfType;
			mainPageField mPField = null;
			int loopTo;
			mainPageField[] mCSFields = mPRow_pm.mCrossSectionFields;
			
			if (mCSFields != null && mCSFields.Length > 0)
			{
				loopTo = mCSFields.Length;
				
				for (int mFieldIdx = 0; mFieldIdx < loopTo; mFieldIdx++)
				{
					CrossSectionField csField = mCSFields[mFieldIdx].crossSectionField;
					BoundData bData = csField.bounddata;

					// A cross-section line gets its own column range, at least MIN_ROW_COL_SIZE
					// wide.
					if (csField.Type == ControlType.CrossSectionLine)
					{
						float xx = delX + bData.X;
						colWidths_pm.Add(xx);
						colWidths_pm.Add(xx + (bData.Width > 0 ? bData.Width : MIN_ROW_COL_SIZE));
					}
					else if (csField.Info.Vertex == CrossSectionVertex_zm.Both)
					{
						// A box closed on both sides only needs its outer left and right edges.
						float xx = delX + bData.X;
						colWidths_pm.Add(xx);
						colWidths_pm.Add(xx + bData.Width);
					}
					else
					{
						// Otherwise each vertical edge gets its own thin column, xx to xx +
						// MIN_ROW_COL_SIZE and xx + Width to that plus MIN_ROW_COL_SIZE, giving
						// the two vertical lines drawn in RenderSection_pm boundaries to anchor
						// to.
						float xx = delX + bData.X;
						colWidths_pm.Add(xx);
						colWidths_pm.Add(xx + MIN_ROW_COL_SIZE);
						xx += bData.Width;
						colWidths_pm.Add(xx);
						colWidths_pm.Add(xx + MIN_ROW_COL_SIZE);
					}
				}
			}
			
			loopTo = mPFields.Length;
			
			for (int mFieldIdx = 0; mFieldIdx < loopTo; mFieldIdx++)
			{
				mPField = mPFields[mFieldIdx];
				pfType = mPField.cType;
				
				// Dummy fields take no place in the grid.
				if (pfType == ControlType.DummyField)
					continue;
				
				float X = mPField.PF.X + delX;
				colWidths_pm.Add(X);
				colWidths_pm.Add(X + (mPField.PF.Width > 0 ? mPField.PF.Width : MIN_ROW_COL_SIZE));
				
				if (isMultiCol && mPField.colBoundData != null)
				{
					BoundData bData;
					BoundData[] bDatas = mPField.colBoundData;
					int len = bDatas.Length;
					
					// Index 0 is the field itself, already added from PF above, so only the
					// further column copies are read.
					for (int idx = 1; idx < len; idx++)
					{
						bData = bDatas[idx];
						
						if (bData != null)
						{
							colWidths_pm.Add(delX + bData.X);
							colWidths_pm.Add(delX + bData.X + (bData.Width > 0 ? bData.Width : MIN_ROW_COL_SIZE));
						}
					}
				}

				// The subreport's sections are measured at X, the field's absolute left edge, so
				// their columns line up under the subreport field.
				if (pfType == ControlType.ReportSummary && mPField.srField != null)
				{
					FieldSR subRpt = mPField.srField.FieldSR;
					GetColSizes_pm(subRpt.mReportHeader, X);
					GetColSizes_pm(subRpt.mPageHeader, X);
					
					int prCount = subRpt.mPageRows.Count;
					
					for (int idx = 0; idx < prCount; idx++)
						GetColSizes_pm(subRpt.mPageRows[idx], X);
					
					GetColSizes_pm(subRpt.mPageFooter, X);
					GetColSizes_pm(subRpt.mReportFooter, X);
				}
			}
		}

		/// <summary>
		/// Sorts the boundaries and drops every one lying less than minColWidth_pm to the right of
		/// the last kept one. Example: 0, 0.005, 1, 1.004, 2 becomes 0, 1, 2. Because each value is
		/// compared with the last kept value, a run of close values collapses onto its first
		/// member.
		/// </summary>
		private void FinalColSizes_pm()
		{
			int colCount = colWidths_pm.Count;
			// An empty list stays empty, and Export_pm then stops.
			if (colCount <= 0)
				return;
			
			List<float> colWidthsTemp = new List<float>(colCount);
			colWidths_pm.Sort();
			float xx = colWidths_pm[0];
			colWidthsTemp.Add(xx);
			float prevXX = xx;

			for (int colIdx = 1; colIdx < colCount; colIdx++)
			{
				xx = colWidths_pm[colIdx];
				if (xx - prevXX >= minColWidth_pm)
				{
					colWidthsTemp.Add(xx);
					prevXX = xx;
				}
			}
			
			colWidths_pm = colWidthsTemp;
		}

		/// <summary>
		/// Row counterpart of GetColSizes_pm for one rendered section: adds the top and bottom
		/// edges of its cross-section and page fields to rowHeights_pm, shifted by delY, and
		/// recurses into subreport rows stacked below one another.
		/// </summary>
		private void GetRowSizes_pm(PageRow PRow_pm, float delY)
		{
			if (PRow_pm == null)
				return;
			
			ControlType pfType;
			int len;
			PageFields pFields = PRow_pm.CrossSectionFields;
			PageField pf;
			
			if (pFields != null && pFields.Count > 0)
			{
				len = pFields.Count;
				
				for (int idx = 0; idx < len; idx++)
				{
					CrossSectionField csField = pFields[idx] as CrossSectionField;
					CrossSectionVertex_zm csVertex = csField.Info.Vertex;
					pfType = csField.Type;
					
					if (pfType == ControlType.CrossSectionLine)
					{
						float yy = csField.Y + delY;
						rowHeights_pm.Add(yy);
						rowHeights_pm.Add(yy + (csField.Height > 0 ? csField.Height : MIN_ROW_COL_SIZE));
					}
					else
					{
						float yy = csField.Y + delY;
						rowHeights_pm.Add(yy);
						rowHeights_pm.Add(yy + csField.Height);
						
						// For a Top vertex a boundary MIN_ROW_COL_SIZE below the top edge is
						// added, for a Bottom vertex one that far below the bottom edge, giving
						// that horizontal edge its own thin row.
						if (csVertex == CrossSectionVertex_zm.Top)
							rowHeights_pm.Add(yy + MIN_ROW_COL_SIZE);
						else if (csVertex == CrossSectionVertex_zm.Bottom)
							rowHeights_pm.Add(yy + csField.Height + MIN_ROW_COL_SIZE);
					}
				}
			}

			pFields = PRow_pm.PFields;
			pf = null;
			len = pFields.Count;
			for (int pFieldIdx = 0; pFieldIdx < len; pFieldIdx++)
			{
				pf = pFields[pFieldIdx];
				pfType = pf.Type;

				if (pfType != ControlType.DummyField)
				{
					float yy = pf.Y + delY;

					rowHeights_pm.Add(yy);

					// The bottom edge is pulled up by the overlap from SetPFSizers_pm so the field
					// ends where the field below it starts; if nothing remains, the field still
					// gets MIN_ROW_COL_SIZE. Example: Y 1.0, height 0.5 and sizer 0.2 add
					// boundaries 1.0 and 1.3.
					float pfsy = pf.Height - GetPFSizer_pm(pf);
					rowHeights_pm.Add(yy + (pfsy > 0 ? pfsy : MIN_ROW_COL_SIZE));

					if (pfType == ControlType.ReportSummary)
					{
						PageSRField srPF = (PageSRField)pf;
						PageRowCollection prw = srPF.pageRows;
						int prwCount = prw.Count;
                        
						// Subreport rows are laid out from the field's top, each shifted down by
						// the heights of the rows before it.
						for (int prowIdx = 0; prowIdx < prwCount; prowIdx++)
						{
							PageRow prowCurrent = prw.Item(prowIdx);
							if (prowCurrent != null)
							{
								GetRowSizes_pm(prowCurrent, yy);
								yy = yy + prowCurrent.Height;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same sort-and-thin pass as FinalColSizes_pm, applied to rowHeights_pm with the same
		/// minColWidth_pm tolerance.
		/// </summary>
		private void FinalRowSizes_pm()
		{
			int rowCount = rowHeights_pm.Count;
			if (rowCount <= 0)
				return;
			
			List<float> rowHeightsTemp = new List<float>(rowCount);
			rowHeights_pm.Sort();
			float yy = rowHeights_pm[0];
			rowHeightsTemp.Add(yy);
			float prevYY = yy;

			for (int rowIdx = 1; rowIdx < rowCount; rowIdx++)
			{
				yy = rowHeights_pm[rowIdx];
				if (yy - prevYY >= minColWidth_pm)
				{
					rowHeightsTemp.Add(yy);
					prevYY = yy;
				}
			}
			
			rowHeights_pm = rowHeightsTemp;
		}

		/// <summary>
		/// Finds the boundary matching x1 within minColWidth_pm and then the first later boundary
		/// matching x2, returning the first index and the number of columns between them minus one,
		/// which is how many extra columns a merge must cover. Example: boundaries 0, 1, 2.5, 4
		/// with x1 1 and x2 4 give colIdx 1 and colSpan 1, which are sheet columns 2 and 3. If x1
		/// never matches the result stays 0, 0; if x2 never matches colSpan stays 0.
		/// </summary>
		private void SetColIdxSpan_pm(float x1, float x2, out int colIdx, out int colSpan)
		{
			colIdx = 0;
			colSpan = 0;
			
			int count = colWidths_pm.Count;
			
			bool subStartFlag = true;
			float xx = 0;
			
			for (int colWidthIdx = 0; colWidthIdx < count; colWidthIdx++)
			{
				xx = colWidths_pm[colWidthIdx];
				
				if (subStartFlag)
				{
					// The tolerance lets an edge match a boundary that FinalColSizes_pm kept in
					// place of a nearby duplicate.
					if (x1 == xx || Math.Abs(xx - x1) <= minColWidth_pm)
					{
						colIdx = colWidthIdx;
						subStartFlag = false;
					}
				}
				else
				{
					if (x2 == xx || Math.Abs(xx - x2) <= minColWidth_pm)
					{
						colSpan = colWidthIdx - colIdx - 1;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Sets Row index and row span.
		/// </summary>
		private void SetRowIdxSpan_pm(float y1, float y2, out int rowIdx, out int rowSpan)
		{
			// Uses the same matching as SetColIdxSpan_pm over rowHeights_pm, so it only gives
			// positions within the section whose boundaries RenderSection_pm built last. Example:
			// boundaries 0, 0.25, 0.5, 1 with y1 0.25 and y2 1 give rowIdx 1 and rowSpan 1.
			rowIdx = 0;
			rowSpan = 0;
			
			int count = rowHeights_pm.Count;
			
			bool subStartFlag = true;
			float yy = 0;
			
			for (int rowHeightIdx = 0; rowHeightIdx < count; rowHeightIdx++)
			{
				yy = rowHeights_pm[rowHeightIdx];
				
				if (subStartFlag)
				{
					if (y1 == yy || Math.Abs(yy - y1) <= minColWidth_pm)
					{
						rowIdx = rowHeightIdx;
						subStartFlag = false;
					}
				}
				else
				{
					if (y2 == yy || Math.Abs(yy - y2) <= minColWidth_pm)
					{
						rowSpan = rowHeightIdx - rowIdx - 1;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Creates the default fonts, fills, borders, number formats and cell formats.
		/// </summary>
		private void IntializeStyles_pm()
		{
			// These first entries must be appended first, because a font, fill, border or cell
			// format id of 0 anywhere in this class refers to them.
			styleFonts_pm = new Fonts();
			styleFonts_pm.AppendChild(new Excel.Font(new OpenXmlElement[]
			{
				new FontSize() { Val = 11D },
				new Excel.Color() { Rgb = new HexBinaryValue() { Value = XlsHelper.ToHexBinaryARGB(Color.Black) } },
				new FontName() { Val = "Calibri" }
			}));
			styleFonts_pm.Count = 1;

			// Fill ids 0 and 1 are taken here, so solid fills from GetFillStyle_pm start at 2 and
			// a fill id of 0 means no fill.
			styleFills_pm = new Fills();
			styleFills_pm.AppendChild(new Fill() { PatternFill = new PatternFill() });
			styleFills_pm.AppendChild(new Fill() { PatternFill = new PatternFill() { PatternType = PatternValues.LightGray } });
			styleFills_pm.Count = 2;

			styleBorders_pm = new Borders();
			styleBorders_pm.AppendChild(new Excel.Border(new OpenXmlElement[]
			{
				new LeftBorder(),
				new RightBorder(),
				new TopBorder(),
				new BottomBorder(),
				new DiagonalBorder()
			}));
			styleBorders_pm.Count = 1;

			styleNumberFormats_pm = new NumberingFormats();
			NumberingFormat numFormat = new NumberingFormat();
			// Export_pm set styleId_pm to 164, the first id SpreadsheetML leaves for custom number
			// formats; this format takes it and later output formats take the ids after it.
			numFormat.NumberFormatId = styleId_pm++;
			numFormat.FormatCode = "#,##0.0000";
			styleNumberFormats_pm.AppendChild(numFormat);
			styleNumberFormats_pm.Count = 1;

			// Cell format 0 uses all defaults and applies to cells without a StyleIndex.
			styleCellFormats_pm = new CellFormats();
			styleCellFormats_pm.AppendChild(new CellFormat() { FontId = 0, FillId = 0, BorderId = 0 });
			styleCellFormats_pm.Count = 1;
		}

		/// <summary>
		/// Gets report export to excel file
		/// </summary>
		public void Export(Document document, string filePath)
		{
			// Exports every page. If anything throws, the half-written package is disposed before
			// the exception is rethrown, so the file is not left open.
			try
			{
				spreadsheetDocument = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook);
				Export_pm(document, 1, document.Pages.Count);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		/// <summary>
		/// Exports the report to excel document.
		/// </summary>
		public void Export(Document document, string filePath, int fromPageNo, int toPageNo)
		{
			try
			{
				// An invalid 1-based inclusive range returns before any file is created. Example:
				// with 5 pages, 2 to 5 exports, while 0 to 3, 4 to 2 and 2 to 6 do nothing.
				if (toPageNo > document.Pages.Count || fromPageNo > toPageNo || toPageNo <= 0 || fromPageNo <= 0)
					return;
				spreadsheetDocument = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook);
				Export_pm(document, fromPageNo, toPageNo);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		public void Export(Document document, Stream stream)
		{
			try
			{
				// Same as the file overload but writes the package into the caller's stream.
				spreadsheetDocument = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);
				Export_pm(document, 1, document.Pages.Count);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		public void Export(Document document, Stream stream, int fromPageNo, int toPageNo)
		{
			try
			{
				if (toPageNo > document.Pages.Count || fromPageNo > toPageNo || toPageNo <= 0 || fromPageNo <= 0)
					return;
				spreadsheetDocument = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);
				Export_pm(document, fromPageNo, toPageNo);
			}
			catch
			{
				ClosePackage_pm();
				throw;
			}
		}

		/// <summary>
		/// Closes the package after an error, so the file or stream is not left open.
		/// </summary>
		private void ClosePackage_pm()
		{
			// Exceptions from Dispose are swallowed so the caller rethrows the exception that
			// started the cleanup.
			try { spreadsheetDocument.Dispose(); } catch { }
		}

		private void Export_pm(Document doc, int fromPageNo, int toPageNo)
		{
			if (excelSettings_pm == null)
				return;
			
			// From here fromPageNo is a 0-based index and toPageNo an exclusive bound. Example:
			// pages 2 to 3 become indexes 1 and 2.
			fromPageNo--;

			// Clearing the per-export state lets one instance export again; rowHeights_pm and
			// pfRowSizer_pm are reset per section instead.
			colWidths_pm.Clear();
			sectionTemplates.Clear();
			xlsFonts_pm.Clear();
			styleId_pm = 164;
			
			// The report's left edge and full width are always boundaries, so the page-wide span
			// used by every top-level section exists.
			colWidths_pm.Add(0);
			colWidths_pm.Add(doc.ReportWidth);
			
			GetColSizes_pm(doc.mReportHeader, 0);
			GetColSizes_pm(doc.mPageHeader, 0);
			
			int prCount = doc.mPageRows.Count;
			
			for (int prIdx = 0; prIdx < prCount; prIdx++)
				GetColSizes_pm(doc.mPageRows[prIdx], 0);
			
			GetColSizes_pm(doc.mPageFooter, 0);
			GetColSizes_pm(doc.mReportFooter, 0);
			
			FinalColSizes_pm();
			
			if (colWidths_pm.Count == 0)
				return;
			
			// Order matters from here: styles must exist before templates create cell formats, the
			// workbook and its sheets element before AddNewSheet_pm, and the shared string part
			// before any text cell is written.
			IntializeStyles_pm();
			SetPackageProperties_pm();
			
			workbookpart = spreadsheetDocument.AddWorkbookPart();
			workbookStylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
			workbookStylesPart.Stylesheet = new Stylesheet();
			workbookpart.Workbook = new Workbook();
			sheets = spreadsheetDocument.WorkbookPart.Workbook.AppendChild(new Sheets());
			SetSharedStringTablePart_pm();
			
			int sectionColSIndex;
			int sectionColSpan;
			
			// Column index and span of the full report width, stored on each top-level section
			// template.
			SetColIdxSpan_pm(0, doc.ReportWidth, out sectionColSIndex, out sectionColSpan);
			
			SetStyleTemplate_pm(string.Empty, doc.mReportHeader, sectionColSIndex, sectionColSpan, 0);
			SetStyleTemplate_pm(string.Empty, doc.mPageHeader, sectionColSIndex, sectionColSpan, 0);
			
			prCount = doc.mPageRows.Count;
			for (int prIdx = 0; prIdx < prCount; prIdx++)
				SetStyleTemplate_pm(string.Empty, doc.mPageRows[prIdx], sectionColSIndex, sectionColSpan, 0);
			
			SetStyleTemplate_pm(string.Empty, doc.mPageFooter, sectionColSIndex, sectionColSpan, 0);
			SetStyleTemplate_pm(string.Empty, doc.mReportFooter, sectionColSIndex, sectionColSpan, 0);
			
			// Needs the final colWidths_pm, since the sheet's column elements are built from it;
			// all exported pages go to this one sheet.
			curSheet = AddNewSheet_pm("Sheet1");
			
			// Number of sheet rows used so far; each section writes its rows after it and returns
			// the new total.
			int curRowIndex = 0;
			Page curPage;
			
			for (int PageNo = fromPageNo; PageNo < toPageNo; PageNo++)
			{
				curPage = doc.Pages.GetPage(PageNo);
				if (curPage.PageHeaderRow != null)
					curRowIndex = RenderSection_pm(string.Empty, curPage.PageHeaderRow, curRowIndex, 0, false);
				
				for (int rowIdx = 0, loopTo = curPage.PageRows.Count; rowIdx < loopTo; rowIdx++)
					curRowIndex = RenderSection_pm(string.Empty, curPage.PageRows.Item(rowIdx), curRowIndex, 0, false);
				
				if (curPage.PageFooterRow != null)
					curRowIndex = RenderSection_pm(string.Empty, curPage.PageFooterRow, curRowIndex, 0, false);
			}
			
			// Styles and merges are written only after all rendering, because rendering keeps
			// adding to both.
			SaveStyleSheet_pm();
			SaveMergeCells_pm();
			
			shareStringPart.SharedStringTable.Save();
			workbookpart.Workbook.Save();
			
			spreadsheetDocument.Close();
		}

		/// <summary>
		/// Renders a section's rows, cells, images and shapes and returns the next row index.
		/// </summary>
		private int RenderSection_pm(string parentName_pm, PageRow PRow_pm, int curRowIndex, float parentY, bool isSubReport)
		{
			// A missing or invisible section uses no rows.
			if (PRow_pm == null || !PRow_pm.Visible)
				return curRowIndex;

			// Key into sectionTemplates; it matches the key SetStyleTemplate_pm built, the parent
			// subreport name followed by the section name.
			string sName = parentName_pm + PRow_pm.Info.Name;
			bool hasBackColor = PRow_pm.BackColor != Color.Transparent;
			uint rowStyleId = 0;
			uint rowFillId = 0;

			// A section back color becomes a fill and a cell format set on every blank cell of its
			// rows; rowFillId is later copied into new field styles.
			if (hasBackColor)
			{
				rowFillId = GetFillStyle_pm(PRow_pm.BackColor);
				rowStyleId = GetCellFormat_pm(new CellFormat() { FormatId = 0, FontId = 0, BorderId = 0, FillId = rowFillId, ApplyFill = true });
			}

			SectionTemplate secTemplate;
			PageFields pFields;
			ControlType pfType;
			PageField pf;
			int len, rowIndex, rowSpan;
			bool isNewStyle;
			ControlTemplate ctlTemplate;

			// Only top-level sections create rows. Subreports reuse the row boundaries of the
			// section containing them, so their fields are placed with parentY into rows that
			// already exist.
			if (!isSubReport)
			{
				// Overlaps must be known before GetRowSizes_pm, which subtracts them from field
				// heights.
				pfRowSizer_pm.Clear();
				SetPFSizers_pm(PRow_pm);
				rowHeights_pm.Clear();
				// 0 and the section height always bound the rows, so a section without fields
				// still gets one row.
				rowHeights_pm.Add(0);
				rowHeights_pm.Add(PRow_pm.Height);
				GetRowSizes_pm(PRow_pm, 0);
				FinalRowSizes_pm();

				// Boundaries are multiplied by 72 to give row heights in points, taking them as
				// inches. Example: boundaries 0, 0.25, 0.5 with curRowIndex 10 give rows 11 and
				// 12, each 18 points high.
				float rowHeight = rowHeights_pm[0] * 72;
				float prevRowHeight = rowHeight;
				int colCount = colWidths_pm.Count;

				for (int rowIdx = 1; rowIdx < rowHeights_pm.Count; rowIdx++)
				{
					rowHeight = rowHeights_pm[rowIdx] * 72;
					int rowNumber = curRowIndex + rowIdx;
					Excel.Row row = new Excel.Row() { RowIndex = (uint)rowNumber, Height = rowHeight - prevRowHeight, CustomHeight = true };

					// Every column gets a blank cell so later GetCell_pm lookups find one and
					// merged ranges carry the row fill.
					for (int colIdx = 1; colIdx < colCount; colIdx++)
					{
						Excel.Cell emptyCell = new Excel.Cell() { CellReference = XlsHelper.GetCellReference(colIdx, rowNumber) };
						if (hasBackColor)
							emptyCell.StyleIndex = rowStyleId;
						row.Append(emptyCell);
					}

					sheetData.Append(row);
					prevRowHeight = rowHeight;
				}
			}

			// The Dictionary indexer throws KeyNotFoundException if no template was registered
			// under sName.
			secTemplate = sectionTemplates[sName];
			pf = null;
			rowIndex = 0;
			rowSpan = 0;
			isNewStyle = false;
			pFields = PRow_pm.CrossSectionFields;

			if (pFields != null && pFields.Count > 0)
			{
				len = pFields.Count;

				for (int idx = 0; idx < len; idx++)
				{
					CrossSectionField csField = pFields[idx] as CrossSectionField;
					CrossSectionData csData = csField.crossSectionData;
					CrossSectionVertex_zm csVertex = csField.Info.Vertex;
					pfType = csField.Type;
					// Edges are matched with parentY added, the same shift GetRowSizes_pm used
					// when it collected them.
					SetRowIdxSpan_pm(parentY + csField.Y, parentY + csField.Y + csField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[csField.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;

						// Sheet positions are 1-based, so 1 is added to boundary indexes; spans
						// get one more because a shape's far anchor is the top-left corner of the
						// cell after its last one.
						if (pfType == ControlType.CrossSectionLine)
							AddXlsShapes_pm(ctlTemplate.ColIdx + 1, ctlTemplate.ColSpan > 0 ? ctlTemplate.ColSpan + 1 : 0, rowIndex + 1, rowSpan > 0 ? rowSpan + 1 : 0, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, csData.LineStyle, csData.LineWeight, csData.LineColor);
						else if (csVertex == CrossSectionVertex_zm.Both)
							AddXlsShapes_pm(ctlTemplate.ColIdx + 1, ctlTemplate.ColSpan + 1, rowIndex + 1, rowSpan + 1, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle, csData.LineStyle, csData.LineWeight, csData.LineColor);
						else
						{
							// An open box is drawn as separate lines: two vertical lines of zero
							// column span at its left and right edge, then one horizontal line
							// along the top or bottom depending on the vertex.
							rowSpan = rowSpan > 0 ? rowSpan + 1 : 0;
							int colSpan = ctlTemplate.ColSpan > 0 ? ctlTemplate.ColSpan + 1 : 0;
							AddXlsShapes_pm(ctlTemplate.ColIdx + 1, 0, rowIndex + 1, rowSpan, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, csData.LineStyle, csData.LineWeight, csData.LineColor);
							AddXlsShapes_pm(ctlTemplate.ColIdx + 1 + colSpan, 0, rowIndex + 1, rowSpan, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, csData.LineStyle, csData.LineWeight, csData.LineColor);

							if (csVertex == CrossSectionVertex_zm.Top)
								AddXlsShapes_pm(ctlTemplate.ColIdx + 1, colSpan, rowIndex + 1, 0, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, csData.LineStyle, csData.LineWeight, csData.LineColor);
							else if (csVertex == CrossSectionVertex_zm.Bottom)
								AddXlsShapes_pm(ctlTemplate.ColIdx + 1, colSpan, rowIndex + 1 + rowSpan, 0, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, csData.LineStyle, csData.LineWeight, csData.LineColor);
						}
					}
				}
			}

			pFields = PRow_pm.PFields;
			len = pFields.Count;

			for (int pfIdx = 0; pfIdx < len; pfIdx++)
			{
				pf = pFields[pfIdx];

				if (!pf.visible)
					continue;

				pfType = pf.Type;

				if (pfType == ControlType.TextBox)
				{
					TextBoxField tbField = (TextBoxField)pf;
					// The bottom is shortened by the same overlap GetRowSizes_pm used, so it lands
					// on an existing boundary.
					SetRowIdxSpan_pm(parentY + tbField.Y, parentY + tbField.Y + tbField.Height - GetPFSizer_pm(pf), out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						// The cell sits at the field's top-left boundary; boundary k of the
						// section is the top of sheet row curRowIndex + k + 1.
						Excel.Cell cell = GetCell_pm(ctlTemplate.ColIdx + 1, rowIndex + 1);
						isNewStyle = false;
						XlsCellStyle cellStyle = ControlTemplate.GetStyle(ref tbField, ref ctlTemplate, PRow_pm.BackColor, out isNewStyle);

						// A style GetStyle reports as new gets the section fill when the section
						// has one; the format is cloned so the original is not changed, registered
						// as another cell format and cached on the control template.
						if (cellStyle != null && isNewStyle && rowFillId > 0)
						{
							CellFormat cellFormat = (CellFormat)cellStyle.CellStyle.Clone();
							cellFormat.FillId = rowFillId;
							cellFormat.ApplyFill = true;
							cellStyle = new XlsCellStyle(GetCellFormat_pm(cellFormat), cellFormat, PRow_pm.BackColor);
							XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
							xlsStyleTemplate.tbxField = tbField;
							xlsStyleTemplate.CellStyle = cellStyle;
							ctlTemplate.CellStyles.Add(xlsStyleTemplate);
						}
						else if (cellStyle == null)
						{
							// Without a cached style, one is built from the field's border, colors
							// and text data and cached for later rows.
							cellStyle = SetCellStyle_pm(tbField.border, tbField.colordata, tbField.textdata, PRow_pm.BackColor);
							XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
							xlsStyleTemplate.tbxField = tbField;
							xlsStyleTemplate.CellStyle = cellStyle;
							ctlTemplate.CellStyles.Add(xlsStyleTemplate);
						}

						cell.StyleIndex = cellStyle.StyleId;

						if (tbField.Value != null)
							SetCellValue_pm(ref cell, tbField.Value);

						// The merge covers the field's extra columns and rows and also stamps the
						// style on every covered cell.
						if (rowSpan > 0 || ctlTemplate.ColSpan > 0)
							MergeCells_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, ctlTemplate.ColSpan, rowSpan, cellStyle.StyleId);
					}
				}
				else if (pfType == ControlType.Label)
				{
					LabelField lblField = (LabelField)pf;
					SetRowIdxSpan_pm(parentY + lblField.Y, parentY + lblField.Y + lblField.Height - GetPFSizer_pm(pf), out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						Excel.Cell cell = GetCell_pm(ctlTemplate.ColIdx + 1, rowIndex + 1);
						isNewStyle = false;
						XlsCellStyle cellStyle = ControlTemplate.GetStyle(ref lblField, ref ctlTemplate, PRow_pm.BackColor, out isNewStyle);

						if (cellStyle != null && isNewStyle && rowFillId > 0)
						{
							CellFormat cellFormat = (CellFormat)cellStyle.CellStyle.Clone();
							cellFormat.FillId = rowFillId;
							cellFormat.ApplyFill = true;
							cellStyle = new XlsCellStyle(GetCellFormat_pm(cellFormat), cellFormat, PRow_pm.BackColor);
							XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
							xlsStyleTemplate.lblField = lblField;
							xlsStyleTemplate.CellStyle = cellStyle;
							ctlTemplate.CellStyles.Add(xlsStyleTemplate);
						}
						else if (cellStyle == null)
						{
							cellStyle = SetCellStyle_pm(lblField.border, lblField.colordata, lblField.textdata, PRow_pm.BackColor);
							XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
							xlsStyleTemplate.lblField = lblField;
							xlsStyleTemplate.CellStyle = cellStyle;
							ctlTemplate.CellStyles.Add(xlsStyleTemplate);
						}

						cell.StyleIndex = cellStyle.StyleId;

						if (lblField.Value != null)
							SetCellValue_pm(ref cell, lblField.Value);

						if (rowSpan > 0 || ctlTemplate.ColSpan > 0)
							MergeCells_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, ctlTemplate.ColSpan, rowSpan, cellStyle.StyleId);
					}
				}
				else if (pfType == ControlType.Line)
				{
					LineField lineField = (LineField)pf;
					LineBaseData lineBaseData = lineField.linebasedata;
					LineData lineData = lineField.linedata;
					SetRowIdxSpan_pm(parentY + lineField.Y, parentY + lineField.Y + lineField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						int colSpan = ctlTemplate.ColSpan;

						// A line is widened by one cell in each direction it spans, so its end
						// marker lands on the far boundary and not at the start of the last cell.
						colSpan = colSpan > 0 || lineBaseData.X1 != lineBaseData.X2 ? ctlTemplate.ColSpan + 1 : 0;
						rowSpan = rowSpan > 0 || lineBaseData.Y1 != lineBaseData.Y2 ? rowSpan + 1 : 0;

						// The last argument is true when the line rises from left to right.
						// Example: X1 0, X2 1, Y1 1, Y2 0 give a product of -1 and a flipped line
						// from bottom-left to top-right.
						AddXlsShapes_pm(ctlTemplate.ColIdx + 1, colSpan, rowIndex + 1, rowSpan, DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line, lineData.LineStyle, lineData.LineWeight, lineData.LineColor,
							(lineBaseData.X2 - lineBaseData.X1) * (lineBaseData.Y2 - lineBaseData.Y1) < 0);
					}
				}
				else if (pfType == ControlType.Shape)
				{
					ShapeData shapeData = ((ShapeField)pf).shapedata;
					SetRowIdxSpan_pm(parentY + pf.Y, parentY + pf.Y + pf.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						// Shapes span one more column and row than their merge span so they reach
						// their far edges.
						AddXlsShapes_pm(ctlTemplate.ColIdx + 1, ctlTemplate.ColSpan + 1, rowIndex + 1, rowSpan + 1, XlsHelper.GetXlsShapeStyle(shapeData.ShapeStyle), shapeData.LineStyle, shapeData.LineWeight, shapeData.LineColor);
					}
				}
				else if (pfType == ControlType.Picture)
				{
					PictureField picField = (PictureField)pf;
					SetRowIdxSpan_pm(parentY + picField.Y, parentY + picField.Y + picField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						// Pictures are anchored at one cell and sized from the field bounds, not
						// from the cells they cover.
						AddImage_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, picField.image, picField.imageFile, picField.Width, picField.Height, picField.imagedata.SizeMode);
					}
				}
				else if (pfType == ControlType.Barcode)
				{
					BarcodeField barField = (BarcodeField)pf;
					SetRowIdxSpan_pm(parentY + barField.Y, parentY + barField.Y + barField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						// The barcode is drawn to an image and placed as a picture; a null image
						// adds nothing.
						Image barImage = obtaDexGraphics_zm.GetBarcodeGraphics(barField);

						if (barImage != null)
						{
							float imgWidth, imgHeight;

							// With AutoSize the image's pixel size divided by the barcode DPI is
							// passed through ScaleToDpi_zm; otherwise the field bounds are used.
							if (barField.barBaseData.AutoSize)
							{
								imgWidth = obtaDexGraphics_zm.ScaleToDpi_zm(barImage.Width / barField.barBaseData.DpiX);
								imgHeight = obtaDexGraphics_zm.ScaleToDpi_zm(barImage.Height / barField.barBaseData.DpiY);
							}
							else
							{
								imgWidth = barField.Width;
								imgHeight = barField.Height;
							}

							AddImage_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, barImage, null, imgWidth, imgHeight, SizeMode.Zoom);
						}
					}
				}
				else if (pfType == ControlType.Chart)
				{
					ChartField chartField = (ChartField)pf;
					SetRowIdxSpan_pm(parentY + chartField.Y, parentY + chartField.Y + chartField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					// A chart without a rendered image adds nothing.
					if (ctlTemplate != null && chartField.ChartImage != null)
					{
						rowIndex += curRowIndex;
						AddImage_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, chartField.ChartImage, null, chartField.Width, chartField.Height, SizeMode.Zoom);
					}
				}
				else if (pfType == ControlType.RichText)
				{
					RichTextField rtfField = (RichTextField)pf;
					SetRowIdxSpan_pm(parentY + rtfField.Y, parentY + rtfField.Y + rtfField.Height, out rowIndex, out rowSpan);
					ctlTemplate = secTemplate.controlTemplates[pf.Name];

					if (ctlTemplate != null)
					{
						rowIndex += curRowIndex;
						// The rich text is rendered to an image and placed like a picture at the
						// field bounds.
						Image rtfImage = obtaDexGraphics_zm.RenderRTF(ref rtfField, false);

						if (rtfImage != null)
							AddImage_pm(ctlTemplate.ColIdx + 1, rowIndex + 1, rtfImage, null, rtfField.Width, rtfField.Height, SizeMode.Zoom);
					}
				}
				else if (pfType == ControlType.ReportSummary)
				{
					PageSRField srField = (PageSRField)pf;
					PageRowCollection pageRows = srField.pageRows;
					int prCount = pageRows.Count;
					// Subreport rows are drawn stacked from the field's top; their returned row
					// index is discarded because they add no rows.
					float subY = parentY + pf.Y;

					for (int prIdx = 0; prIdx < prCount; prIdx++)
					{
						PageRow subRow = pageRows.Item(prIdx);
						RenderSection_pm(srField.control.Name, subRow, curRowIndex, subY, true);
						subY += subRow.Height;
					}
				}
			}

			// Returns the last sheet row this section filled. Example: curRowIndex 10 and
			// boundaries 0, 0.25, 0.5 return 12, so the next section starts at row 13.
			return curRowIndex + rowHeights_pm.Count - 1;
		}

		/// <summary>
		/// Templates per section, keyed by parent subreport name plus section name; each maps field
		/// names to a column index, a span and cached cell styles.
		/// </summary>
		internal Dictionary<string, SectionTemplate> sectionTemplates = new Dictionary<string, SectionTemplate>();
		/// <summary>
		/// Next free number format id.
		/// </summary>
		private uint styleId_pm = 164;
		/// <summary>
		/// Registers a SectionTemplate for one design section and, for each field, a
		/// ControlTemplate with its column position and starting style, recursing into subreport
		/// sections under the subreport's name. Rendering finds positions by these names, so this
		/// must run for every section before RenderSection_pm.
		/// </summary>
		private void SetStyleTemplate_pm(string parentName_pm, mainPageRow mPRow_pm, int sColIdx_pm, int sColSpan_pm, float parentX)
		{
			if (mPRow_pm == null)
				return;
			
			PageRow PRow = mPRow_pm.PRow;
			string sName = parentName_pm + PRow.Info.Name;
			SectionTemplate secTemplate = new SectionTemplate();
			secTemplate.ColIdx = sColIdx_pm;
			secTemplate.ColSpan = sColSpan_pm;
			
			// Dictionary.Add throws if two sections produce the same combined name.
			sectionTemplates.Add(sName, secTemplate);

			if (mPRow_pm.mCrossSectionFields != null && mPRow_pm.mCrossSectionFields.Length > 0)
			{
				int len = mPRow_pm.mCrossSectionFields.Length;
				
				for (int idx = 0; idx < len; idx++)
				{
					mainPageField mpf = mPRow_pm.mCrossSectionFields[idx];
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.crossSectionField = mpf.crossSectionField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mpf, false, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
			}
			
			mainPageField[] mPFields = mPRow_pm.mPageFields;
			ControlType pfType;
			
			int len2 = mPFields.Length;
			bool isMultiCol = PRow.Type == SectionType.Detail && PRow.Info.D.MultiColumn.ColumnCount > 0;
			
			for (int mFieldIdx = 0; mFieldIdx < len2; mFieldIdx++)
			{
				mainPageField mPField = mPFields[mFieldIdx];
				pfType = mPField.cType;

				if (pfType == ControlType.TextBox)
				{
					TextBoxField tbField = mPField.tbxField;

					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.tbxField = tbField;
					// Text boxes and labels get a cell style up front; the other field kinds get
					// none, since they are drawn as pictures or shapes.
					xlsStyleTemplate.CellStyle = SetCellStyle_pm(tbField.border, tbField.colordata, tbField.textdata, PRow.BackColor);
					
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Label)
				{
					LabelField lblField = mPField.lblField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.lblField = lblField;
					xlsStyleTemplate.CellStyle = SetCellStyle_pm(lblField.border, lblField.colordata, lblField.textdata, PRow.BackColor);
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Picture)
				{
					PictureField pictureField = mPField.picField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.picField = pictureField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Barcode)
				{
					BarcodeField barcodeField = mPField.barField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.barField = barcodeField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Chart)
				{
					ChartField chartField = mPField.chartField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.chartField = chartField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.RichText)
				{
					RichTextField richTextField = mPField.rtfField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.rtfField = richTextField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Line)
				{
					LineField lineField = mPField.linField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.linField = lineField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.Shape)
				{
					ShapeField shapeField = mPField.shpField;
					
					XlsCellStyleTemplate xlsStyleTemplate = new XlsCellStyleTemplate();
					xlsStyleTemplate.shpField = shapeField;
					xlsStyleTemplate.CellStyle = null;
					SetStyleTemplate_pm(ref mPField, isMultiCol, ref secTemplate, ref xlsStyleTemplate, parentX);
				}
				else if (pfType == ControlType.ReportSummary)
				{
					PageSRField pageSRField = mPField.srField;
					if (pageSRField != null)
					{
						FieldSR subRpt = mPField.srField.FieldSR;
						string pfName = mPField.srField.control.Name;
						float X = parentX + pageSRField.X;
						
						// The subreport's sections take the column index and span of the subreport
						// field's extent, and parentX becomes the field's absolute left edge for
						// their fields.
						SetColIdxSpan_pm(pageSRField.X, pageSRField.X + pageSRField.Width, out sColIdx_pm, out sColSpan_pm);
						SetStyleTemplate_pm(pfName, subRpt.mReportHeader, sColIdx_pm, sColSpan_pm, X);
						SetStyleTemplate_pm(pfName, subRpt.mPageHeader, sColIdx_pm, sColSpan_pm, X);
						
						int prCount = subRpt.mPageRows.Count;
						
						for (int idx = 0; idx < prCount; idx++)
							SetStyleTemplate_pm(pfName, subRpt.mPageRows[idx], sColIdx_pm, sColSpan_pm, X);
						
						SetStyleTemplate_pm(pfName, subRpt.mPageFooter, sColIdx_pm, sColSpan_pm, X);
						SetStyleTemplate_pm(pfName, subRpt.mReportFooter, sColIdx_pm, sColSpan_pm, X);
					}
				}
			}
		}

		/// <summary>
		/// Returns the id of a font matching the System.Drawing font and color, appending a new
		/// Excel font the first time a key appears. The new id is the count before appending, which
		/// is the new font's index.
		/// </summary>
		private uint GetXlsFont_pm(System.Drawing.Font font, Color foreColor)
		{
			// Signed int
			int fontKey = font.GetHashCode() ^ foreColor.GetHashCode();
			if (xlsFonts_pm.ContainsKey(fontKey))
				return xlsFonts_pm[fontKey].FontId;
			
			uint id = (uint)styleFonts_pm.Count;

			Excel.Font excelFont = new Excel.Font();
			excelFont.FontName = new FontName() { Val = StringValue.FromString(font.Name) };
			excelFont.FontSize = new FontSize() { Val = DoubleValue.FromDouble(font.SizeInPoints) };
			excelFont.Color = new Excel.Color() { Rgb = XlsHelper.ToHexBinaryARGB(foreColor) };
			// Each style flag of the font maps to its own Excel element.
			if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
				excelFont.Italic = new Italic();
			if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
				excelFont.Bold = new Bold();
			if ((font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
				excelFont.Strike = new Strike();
			if ((font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
				excelFont.Underline = new DocumentFormat.OpenXml.Spreadsheet.Underline();
			styleFonts_pm.Append(excelFont);
			styleFonts_pm.Count = styleFonts_pm.Count + 1;
			xlsFonts_pm.Add(fontKey, new XlsFont(id, excelFont));
			return id;
		}

		/// <summary>
		/// Sets cell style.
		/// </summary>
		private XlsCellStyle SetCellStyle_pm(Border border_pm, ColorData colorData_pm, TextData textData_pm, Color rowBackColor_pm)
		{
			// Builds and registers a cell format from a field's border, colors and text settings
			// and returns it with its new id; each call appends a new cell format, plus a border,
			// fill or number format when those are set.
			UInt32Value numFormatId = 0;
			uint fontId = 0;
			uint borderId = 0;
			uint fillId = 0;
			if (border_pm != null)
				borderId = GetBorderStyle_pm(border_pm);
           
			// Back color: the field's own if not transparent, else the section's, else
			// transparent, which leaves fill id 0.
			Color backColor = colorData_pm.BackColor != Color.Transparent ? colorData_pm.BackColor : rowBackColor_pm != Color.Transparent ? rowBackColor_pm : colorData_pm.BackColor;
			if (backColor != System.Drawing.Color.Transparent)

				fillId = GetFillStyle_pm(backColor);
			fontId = GetXlsFont_pm(textData_pm.Font, colorData_pm.ForeColor);

			// Each output format is stored as a new number format with the next id from
			// styleId_pm, even if the same format code was added before.
			if (!Helper.IsNullString(textData_pm.OutputFormat))
			{
				NumberingFormat numFormat = new NumberingFormat();
				numFormatId = UInt32Value.FromUInt32(styleId_pm++);
				numFormat.NumberFormatId = numFormatId;
				numFormat.FormatCode = StringValue.FromString(textData_pm.OutputFormat);
				styleNumberFormats_pm.AppendChild(numFormat);
				NumberingFormats numberFormats = styleNumberFormats_pm;
				numberFormats.Count = numberFormats.Count + 1;
			}
			
			var cellFormat = new CellFormat() { FormatId = 0, FontId   = fontId, BorderId = borderId, FillId = fillId };
			if (fillId > 0)
				cellFormat.ApplyFill = true;
			if (numFormatId > 0)
			{
				cellFormat.NumberFormatId = numFormatId;
				cellFormat.ApplyNumberFormat = true;
			}

			Excel.Alignment alignment = new Excel.Alignment();
			if (textData_pm.WordWrap)
				alignment.WrapText = true;
			
			// 90 turns text counter-clockwise and 91..180 turn it clockwise by v - 90, so Angle270
			// (drawn clockwise) is 180; upside-down text (Angle180) has no rotation and stays level.
			switch (textData_pm.Angle)
			{
				case Angle.Angle90:
					alignment.TextRotation = 90;
					break;
				
				case Angle.Angle270:
					alignment.TextRotation = 180;
					break;
				
				case Angle.NoRotation:
					break;
			}

			// Each ContentAlignment value sets both horizontal and vertical alignment; any other
			// value leaves both unset.
			switch (textData_pm.TextAlign)
			{
				case ContentAlignment.TopLeft:
					alignment.Horizontal = HorizontalAlignmentValues.Left;
					alignment.Vertical = VerticalAlignmentValues.Top;
					break;
				case ContentAlignment.TopCenter:
					alignment.Horizontal = HorizontalAlignmentValues.Center;
					alignment.Vertical = VerticalAlignmentValues.Top;
					break;
				case ContentAlignment.TopRight:
					alignment.Horizontal = HorizontalAlignmentValues.Right;
					alignment.Vertical = VerticalAlignmentValues.Top;
					break;
				case ContentAlignment.MiddleLeft:
					alignment.Horizontal = HorizontalAlignmentValues.Left;
					alignment.Vertical = VerticalAlignmentValues.Center;
					break;
				case ContentAlignment.MiddleCenter:
					alignment.Horizontal = HorizontalAlignmentValues.Center;
					alignment.Vertical = VerticalAlignmentValues.Center;
					break;
				case ContentAlignment.MiddleRight:
					alignment.Horizontal = HorizontalAlignmentValues.Right;
					alignment.Vertical = VerticalAlignmentValues.Center;
					break;
				case ContentAlignment.BottomLeft:
					alignment.Horizontal = HorizontalAlignmentValues.Left;
					alignment.Vertical = VerticalAlignmentValues.Bottom;
					break;
				case ContentAlignment.BottomCenter:
					alignment.Horizontal = HorizontalAlignmentValues.Center;
					alignment.Vertical = VerticalAlignmentValues.Bottom;
					break;
				case ContentAlignment.BottomRight:
					alignment.Horizontal = HorizontalAlignmentValues.Right;
					alignment.Vertical = VerticalAlignmentValues.Bottom;
					break;
			}

			cellFormat.Alignment = alignment;
			
			return new XlsCellStyle(GetCellFormat_pm(cellFormat), cellFormat, backColor);
		}

		/// <summary>
		/// Adds one ControlTemplate per occurrence of a field: one for a plain field, one per
		/// column in a multi-column detail section. Keys are the field name, then the name plus the
		/// column number, so the second column of Price is Price1. All occurrences share one
		/// XlsCellStyleTemplate instance.
		/// </summary>
		private void SetStyleTemplate_pm(ref mainPageField mPField, bool isMultiCol, ref SectionTemplate secTemplate_pm, ref XlsCellStyleTemplate xlsStyleTemplate, float parentX)
		{
			int colIdx;
			int colSpan;
			float pfX1;
			float pfX2;
			BoundData colBData;
			
			BoundData[] colBDatas = mPField.colBoundData;
			int len = isMultiCol && colBDatas != null ? colBDatas.Length : 1;
			PageField pf = mPField.PF;
			
			for (int idx = 0; idx < len; idx++)
			{
				// Occurrence 0 uses the field's own bounds; the others use the colBoundData entry
				// of their column.
				if (idx == 0)
				{
					pfX1 = pf.X;
					pfX2 = pf.X + pf.Width;
				}
				else
				{
					colBData = colBDatas[idx];
					pfX1 = colBData.X;
					pfX2 = colBData.X + colBData.Width;
				}
				
				// Shifted by the subreport offset so the edges match boundaries collected with the
				// same shift in GetColSizes_pm.
				pfX1 += parentX;
				pfX2 += parentX;
				
				ControlTemplate ctl = new ControlTemplate();
				SetColIdxSpan_pm(pfX1, pfX2, out colIdx, out colSpan);
				ctl.ColIdx = colIdx;
				ctl.ColSpan = colSpan;
				ctl.CellStyles.Add(xlsStyleTemplate);
				secTemplate_pm.controlTemplates.Add(pf.Name + (idx > 0 ? idx.ToString() : string.Empty), ctl);
			}
		}

		/// <summary>
		/// Appends an Excel border built from the report border and returns its id, or returns 0,
		/// the empty default, for a null border or a symmetric one whose top style is None.
		/// </summary>
		private uint GetBorderStyle_pm(Border border_pm)
		{
			if (border_pm == null)
				return 0;
			
			Excel.BorderStyleValues leftLnStyle;
			Excel.BorderStyleValues topLnStyle;
			Excel.BorderStyleValues rightLnStyle;
			Excel.BorderStyleValues bottomLnStyle;
			Excel.Color leftLnColor;
			Excel.Color topLnColor;
			Excel.Color rightLnColor;
			Excel.Color bottomLnColor;
			
			// When Helper.IsSymmetric reports true, the top side's style and color are used for
			// all four sides.
			if (Helper.IsSymmetric(border_pm))
			{
				if (border_pm.BorderTopStyle == BorderLineStyle.None)
					return 0;
				
				leftLnStyle = GetXlsBorderStyle_pm(border_pm.BorderTopStyle);
				topLnStyle = GetXlsBorderStyle_pm(border_pm.BorderTopStyle);
				rightLnStyle = GetXlsBorderStyle_pm(border_pm.BorderTopStyle);
				bottomLnStyle = GetXlsBorderStyle_pm(border_pm.BorderTopStyle);
				
				HexBinaryValue BorderColor = XlsHelper.ToHexBinaryARGB(border_pm.BorderTopColor);
				leftLnColor = new Excel.Color() { Rgb = new HexBinaryValue() { Value = BorderColor } };
				topLnColor = new Excel.Color() { Rgb = new HexBinaryValue() { Value = BorderColor } };
				rightLnColor = new Excel.Color() { Rgb = new HexBinaryValue() { Value = BorderColor } };
				bottomLnColor = new Excel.Color() { Rgb = new HexBinaryValue() { Value = BorderColor } };
			}
			else
			{
				leftLnStyle = GetXlsBorderStyle_pm(border_pm.BorderLeftStyle);
				topLnStyle = GetXlsBorderStyle_pm(border_pm.BorderTopStyle);
				rightLnStyle = GetXlsBorderStyle_pm(border_pm.BorderRightStyle);
				bottomLnStyle = GetXlsBorderStyle_pm(border_pm.BorderBottomStyle);
				
				leftLnColor = new Excel.Color() { Rgb = XlsHelper.ToHexBinaryARGB(border_pm.BorderLeftColor) };
				topLnColor = new Excel.Color() { Rgb = XlsHelper.ToHexBinaryARGB(border_pm.BorderTopColor) };
				rightLnColor = new Excel.Color() { Rgb = XlsHelper.ToHexBinaryARGB(border_pm.BorderRightColor) };
				bottomLnColor = new Excel.Color() { Rgb = XlsHelper.ToHexBinaryARGB(border_pm.BorderBottomColor) };
			}

			LeftBorder leftBorder;
			TopBorder topBorder;
			RightBorder rightBorder;
			BottomBorder bottomBorder;
			
			// A side whose style is None or whose color is transparent gets an empty element and
			// draws nothing.
			if (border_pm.BorderLeftStyle == BorderLineStyle.None || border_pm.BorderLeftColor == System.Drawing.Color.Transparent)
				leftBorder = new LeftBorder();
			else
			{
				leftBorder = new LeftBorder() { Style = leftLnStyle };
				leftBorder.Append(leftLnColor);
			}
			
			if (border_pm.BorderTopStyle == BorderLineStyle.None || border_pm.BorderTopColor == System.Drawing.Color.Transparent)
				topBorder = new TopBorder();
			else
			{
				topBorder = new TopBorder() { Style = topLnStyle };
				topBorder.Append(topLnColor);
			}
			
			if (border_pm.BorderRightStyle == BorderLineStyle.None || border_pm.BorderRightColor == System.Drawing.Color.Transparent)
				rightBorder = new RightBorder();
			else
			{
				rightBorder = new RightBorder() { Style = rightLnStyle };
				rightBorder.Append(rightLnColor);
			}
			
			if (border_pm.BorderBottomStyle == BorderLineStyle.None || border_pm.BorderBottomColor == System.Drawing.Color.Transparent)
				bottomBorder = new BottomBorder();
			else
			{
				bottomBorder = new BottomBorder() { Style = bottomLnStyle };
				bottomBorder.Append(bottomLnColor);
			}

			var borders = new Excel.Border();
			// Sides are appended left, right, top, bottom, diagonal, the order the SpreadsheetML
			// schema requires.
			borders.Append(leftBorder);
			borders.Append(rightBorder);
			borders.Append(topBorder);
			borders.Append(bottomBorder);
			borders.Append(new DiagonalBorder());
			styleBorders_pm.Append(borders);
			styleBorders_pm.Count += 1;
			
			// Count was raised above, so Count - 1 is the index of the border just added.
			return (uint)(styleBorders_pm.Count.Value - 1);
		}

		/// <summary>
		/// Maps a report border line style to the Excel border style.
		/// </summary>
		private static Excel.BorderStyleValues GetXlsBorderStyle_pm(BorderLineStyle lineStyle_pm)
		{
			Excel.BorderStyleValues xlsStyle = Excel.BorderStyleValues.None;

			// Several report styles share one Excel style: DashDot and ThickDot give DashDot,
			// Double and ThickDouble give Double; unmapped styles give None.
			switch (lineStyle_pm)
			{
				case BorderLineStyle.Solid:
					xlsStyle = Excel.BorderStyleValues.Thin;
					break;
				case BorderLineStyle.ThickSolid:
					xlsStyle = Excel.BorderStyleValues.Medium;
					break;
				case BorderLineStyle.ExtraThickSolid:
					xlsStyle = Excel.BorderStyleValues.Thick;
					break;
				case BorderLineStyle.Dash:
					xlsStyle = Excel.BorderStyleValues.Dashed;
					break;
				case BorderLineStyle.DashDot:
				case BorderLineStyle.ThickDot:
					xlsStyle = Excel.BorderStyleValues.DashDot;
					break;
				case BorderLineStyle.DashDotDot:
					xlsStyle = Excel.BorderStyleValues.DashDotDot;
					break;
				case BorderLineStyle.Dot:
					xlsStyle = Excel.BorderStyleValues.Dotted;
					break;
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					xlsStyle = Excel.BorderStyleValues.Double;
					break;
				case BorderLineStyle.ThickDash:
					xlsStyle = Excel.BorderStyleValues.MediumDashed;
					break;
				case BorderLineStyle.ThickDashDot:
					xlsStyle = Excel.BorderStyleValues.MediumDashDot;
					break;
				case BorderLineStyle.ThickDashDotDot:
					xlsStyle = Excel.BorderStyleValues.MediumDashDotDot;
					break;
				case BorderLineStyle.None:
					break;
				default:
					xlsStyle = Excel.BorderStyleValues.None;
					break;
			}

			return xlsStyle;
		}

		/// <summary>
		/// Appends a solid fill in the given color and returns its index, the fill count before the
		/// append; a transparent color returns 0, the default no-fill entry, and adds nothing.
		/// </summary>
		private uint GetFillStyle_pm(System.Drawing.Color fillColor)
		{
			uint styleInd = 0;

			if (fillColor != Color.Transparent)
			{
				Fill fill = new Fill();
				PatternFill patternFill = new PatternFill() { PatternType = PatternValues.Solid };
				patternFill.ForegroundColor = new ForegroundColor() { Rgb = XlsHelper.ToHexBinaryARGB(fillColor) };
				patternFill.BackgroundColor = new BackgroundColor() { Indexed = UInt32Value.FromUInt32(64) };
				fill.PatternFill = patternFill;
				styleFills_pm.AppendChild(fill);
				styleInd = (uint)styleFills_pm.Count;
				styleFills_pm.Count += 1;
			}
			
			return styleInd;
		}

		/// <summary>
		/// Appends the format and returns its index, the count before appending. Formats are not
		/// compared, so equal formats get separate ids.
		/// </summary>
		private uint GetCellFormat_pm(CellFormat cellFormat)
		{
			uint sInd = (uint)styleCellFormats_pm.Count;
			styleCellFormats_pm.AppendChild(cellFormat);
			styleCellFormats_pm.Count += 1;
			return sInd;
		}

		/// <summary>
		/// Starts a new worksheet part with its own merge list after saving the merges pending for
		/// the previous sheet.
		/// </summary>
		private DocumentFormat.OpenXml.Spreadsheet.Sheet AddNewSheet_pm(string name)
		{
			// Clearing the reference makes the new sheet create its own drawings part on its first
			// picture or shape.
			wsDrawingsPart = null;
			SaveMergeCells_pm();
			mergeCells = new MergeCells();

			sheetData = new SheetData();
			worksheet = new Worksheet();
			worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
			worksheetPart.Worksheet = worksheet;
			sheetId_pm++;
			
			Excel.Sheet sheet = new Excel.Sheet()
			{
				Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart),
				SheetId = sheetId_pm,
				Name = name
			};

			sheets.Append(sheet);

			Excel.Columns clms = new Excel.Columns();
			// Column widths are differences of consecutive boundaries scaled by
			// DEFAULT_CHARACTER_WIDTH. Example: boundaries 0, 1, 2.5 give column 1 a width of
			// 13.7109 and column 2 a width of 20.56635.
			float colWidth = colWidths_pm[0] * DEFAULT_CHARACTER_WIDTH;
			float prevColWidth = colWidth;
			uint colCount;
			
			for (int colidx = 1; colidx < colWidths_pm.Count; colidx++)
			{
				colWidth = colWidths_pm[colidx] * DEFAULT_CHARACTER_WIDTH;
				
				colCount = (uint)colidx;
				
				clms.Append(new Excel.Column()
				{
					Min = colCount,
					Max = colCount,
					Width = colWidth - prevColWidth,
					CustomWidth = true
				});
				
				prevColWidth = colWidth;
			}

			// Children are appended in the order the worksheet schema requires: dimension, views,
			// format properties, columns, sheet data, margins.
			worksheet.Append(new SheetDimension() { Reference = "A1" });
			
			SheetViews svs = new SheetViews();
			var view = new SheetView();
			// One selected view at 100 percent zoom.
			view.TabSelected = true;
			view.ZoomScale = UInt32Value.FromUInt32(100);
			view.WorkbookViewId = 0;
			svs.Append(view);
			
			worksheet.Append(svs);
			worksheet.Append(new SheetFormatProperties() { BaseColumnWidth = (UInt32Value)8U, DefaultRowHeight = (DoubleValue)15D });
			worksheet.Append(clms);
			worksheet.Append(sheetData);
			
			worksheet.Append(new PageMargins()
			{
				Left = 0.7,
				Right = 0.7,
				Top = 0.75,
				Bottom = 0.75,
				Header = (DoubleValue)0.3,
				Footer = (DoubleValue)0.3
			});

			return sheet;
		}

		/// <summary>
		/// Gets the specified excel cell.
		/// </summary>
		private Excel.Cell GetCell_pm(int columnIndex, int rowIndex)
		{
			// Returns null when the row or cell does not exist; only RenderSection_pm creates
			// them, and only for top-level sections.
			DocumentFormat.OpenXml.Spreadsheet.Row row = GetRow_pm(rowIndex);

			if (row == null) 
				return null;

			return GetCell_pm(columnIndex, rowIndex, row);
		}

		private Excel.Cell GetCell_pm(int columnIndex, int rowIndex, DocumentFormat.OpenXml.Spreadsheet.Row row)
		{
			if (row == null)
				return null;
			
			string cellReference = XlsHelper.GetCellReference(columnIndex, rowIndex);
			
			// Matches the reference text case-insensitively; each lookup scans all cells of the
			// row.
			IEnumerable<Excel.Cell> cells = row.Elements<Excel.Cell>().Where((c) => string.Compare(c.CellReference.Value, cellReference, true) == 0);
			if (cells != null && cells.Count() > 0)
				return cells.First();
			
			return null;
		}

		/// <summary>
		/// Scans every row of sheetData for the given index on each call and returns null when none
		/// matches.
		/// </summary>
		private DocumentFormat.OpenXml.Spreadsheet.Row GetRow_pm(int rowIndex)
		{
			// Get Row for row number
			IEnumerable<DocumentFormat.OpenXml.Spreadsheet.Row> rows = sheetData.Elements<DocumentFormat.OpenXml.Spreadsheet.Row>().Where((r) => r.RowIndex == rowIndex);
			if (rows != null && rows.Count() > 0) 
				return rows.First();
			return null;
		}

		/// <summary>
		/// Writes a value with a matching cell type: strings and unrecognised objects go to the
		/// shared string table, numbers use invariant culture, booleans become 1 or 0, and dates
		/// become OLE automation serials with no data type set, so they show as dates only under a
		/// date number format.
		/// </summary>
		private void SetCellValue_pm(ref Excel.Cell cell, object val)
		{
			if (val != null)
			{
				bool useShareString = false;
				if (val is string)
					useShareString = true;
				else if (val is long)
				{
					cell.DataType = CellValues.Number;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(((long)val).ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (val is Double)
				{
					cell.DataType = CellValues.Number;
					// R keeps enough digits for the double to read back unchanged.
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(((Double)val).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (XlsHelper.IsNumber(val))
				{
					cell.DataType = CellValues.Number;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (val is bool)
				{
					cell.DataType = CellValues.Boolean;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue((bool)val ? "1" : "0");
				}
				else if (val is DateTime)
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(((DateTime)val).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture));
				else
					useShareString = true;
				
				if (useShareString)
				{
					cell.DataType = CellValues.SharedString;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(SetSharedStringItem_pm(val.ToString()).ToString());
				}
			}
		}

		/// <summary>
		/// Returns the index of text in the shared string table, appending it when absent. Example:
		/// with A and B stored, C is appended and 2 is returned. Each call scans the whole table,
		/// and each append saves it.
		/// </summary>
		private int SetSharedStringItem_pm(string text)
		{
			int index = 0;
			
			foreach (SharedStringItem item in shareStringPart.SharedStringTable.Elements<SharedStringItem>())
			{
				if (item.InnerText == text)
					return index;
				index += 1;
			}
			
			shareStringPart.SharedStringTable.AppendChild(new SharedStringItem(new DocumentFormat.OpenXml.Spreadsheet.Text(text)));
			shareStringPart.SharedStringTable.Save();
			return index;
		}

		/// <summary>
		/// Reuses a shared string part already in the workbook, else adds one, and gives it a table
		/// if it has none.
		/// </summary>
		private void SetSharedStringTablePart_pm()
		{
			if (spreadsheetDocument.WorkbookPart.GetPartsOfType<SharedStringTablePart>().Count() > 0)
				shareStringPart = spreadsheetDocument.WorkbookPart.GetPartsOfType<SharedStringTablePart>().First();
			else
				shareStringPart = spreadsheetDocument.WorkbookPart.AddNewPart<SharedStringTablePart>();
			
			if (shareStringPart.SharedStringTable == null)
				shareStringPart.SharedStringTable = new SharedStringTable();
		}

		/// <summary>
		/// Writes the collected styles in the order the stylesheet schema requires: number formats,
		/// fonts, fills, borders, cell style formats, cell formats, cell styles, differential
		/// formats, table styles.
		/// </summary>
		private void SaveStyleSheet_pm()
		{
			// Number formats are written only when at least one output format was added after the
			// initial one.
			if (styleNumberFormats_pm.Count.Value > 1)
				workbookStylesPart.Stylesheet.Append(styleNumberFormats_pm);
			workbookStylesPart.Stylesheet.Append(styleFonts_pm);
			workbookStylesPart.Stylesheet.Append(styleFills_pm);
			workbookStylesPart.Stylesheet.Append(styleBorders_pm);
			// A single Normal style record, referenced by cell formats through FormatId 0.
			CellStyleFormats cs = new CellStyleFormats();
			CellFormat csf = new CellFormat() { NumberFormatId = (UInt32Value)0U, FontId = (UInt32Value)0U, FillId = (UInt32Value)0U, BorderId = (UInt32Value)0U };
			cs.Append(csf);
			cs.Count = (UInt32Value)((uint)cs.ChildElements.Count);
			
			workbookStylesPart.Stylesheet.Append(cs);
			workbookStylesPart.Stylesheet.Append(styleCellFormats_pm);
			
			CellStyles css = new CellStyles();
			CellStyle cstyle = new CellStyle() { Name = StringValue.FromString("Normal"), FormatId = (UInt32Value)0U, BuiltinId = (UInt32Value)0U };
			css.Append(cstyle);
			css.Count = (UInt32Value)((uint)css.ChildElements.Count);
			workbookStylesPart.Stylesheet.Append(css);
			
			DifferentialFormats dfs = new DifferentialFormats();
			dfs.Count = (UInt32Value)0U;
			workbookStylesPart.Stylesheet.Append(dfs);
			
			TableStyles tbls = new TableStyles();
			tbls.Count = (UInt32Value)0U;
			tbls.DefaultTableStyle = StringValue.FromString("TableStyleMedium9");
			tbls.DefaultPivotStyle = StringValue.FromString("PivotStyleLight16");
			workbookStylesPart.Stylesheet.Append(tbls);
			
			workbookStylesPart.Stylesheet.Save();
		}

		/// <summary>
		/// Creates the sheet's drawings part on first use and links it through a drawing element
		/// with the relationship id it is added under.
		/// </summary>
		private void SetDrawingsPart_pm()
		{
			if (wsDrawingsPart == null)
			{
				worksheet.Append(new Excel.Drawing() { Id = "rId1" });
				wsDrawingsPart = worksheetPart.AddNewPart<DrawingsPart>("rId1");
				wsDrawingsPart.WorksheetDrawing = new DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing();
			}
		}

		/// <summary>
		/// Shared id counter for pictures and shapes; it is raised before each object so ids differ
		/// within an export.
		/// </summary>
		private uint shapeId_pm = 1024;
		/// <summary>
		/// Embeds an image, or one loaded from imageFileName when image is null, as a picture
		/// anchored at the top-left corner of the given 1-based cell, sized in EMUs from the field
		/// bounds. Nothing is added when no image or stream is available.
		/// </summary>
		private void AddImage_pm(int colNumber, int rowNumber, Image image, string imageFileName, float boundWidth, float boundHeight, SizeMode sizeMode)
		{
			if (image == null && !Helper.IsNullString(imageFileName))
				image = Helper.GetImage(imageFileName);

			if (image == null)
				return;

			System.IO.Stream imgStream = Helper.SaveImageToStream_zm(image);

			if (imgStream == null)
				return;
				
			SetDrawingsPart_pm();
			// RawFormat is never the ImageFormat.Jpeg instance, so this is always Png, which is what
			// Helper.SaveImageToStream_zm writes.
			DocumentFormat.OpenXml.Packaging.ImagePartType imgpartType = (image.RawFormat != ImageFormat.Jpeg ? DocumentFormat.OpenXml.Packaging.ImagePartType.Png : DocumentFormat.OpenXml.Packaging.ImagePartType.Jpeg);
			ImagePart imagePart = wsDrawingsPart.AddImagePart(imgpartType);
			wsDrawingsPart.CreateRelationshipToPart(imagePart);
			shapeId_pm++;
			imgStream.Position = 0;
			imagePart.FeedData(imgStream);

			long imgWidth, imgHeight;
			float imgW, imgH;

			// StretchImage fills the bounds; any other mode keeps the aspect ratio, using the full
			// width for a landscape or square image and the full height for a portrait one.
			// Example: 200 by 100 pixels in a 2-inch-wide field gives 2 by 1 inches.
			if (sizeMode == SizeMode.StretchImage)
			{	
				imgW = boundWidth;
				imgH = boundHeight;
			}
			else if (image.Width >= image.Height)
			{
				imgW = boundWidth;
				imgH = boundWidth * image.Height / image.Width;
			}
			else
			{
				imgH = boundHeight;
				imgW = boundHeight * image.Width / image.Height;
			}
			
			// DrawingML uses 914400 EMUs per inch, so 2 by 1 inches become 1828800 by 914400.
			imgWidth = (long)(imgW * 914400);
			imgHeight = (long)(imgH * 914400);

			int colOffset = 0;
			int rowOffset = 0;
			
			var elements = new OpenXmlElement[]
			{
				// First Content Part of the Image - the Position of the Image
              	new DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor(new OpenXmlElement[]
			  	{
              		new DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker(new OpenXmlElement[]
				    {
						new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId((colNumber - 1).ToString()),
						new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset(colOffset.ToString()),
						new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId((rowNumber - 1).ToString()),
						new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset(rowOffset.ToString())
					}),

					// Picture Position Extent
					new DocumentFormat.OpenXml.Drawing.Spreadsheet.Extent() { Cx = imgWidth, Cy = imgHeight },
              		
					// Second Content Part - the graphic
                	new DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture(new OpenXmlElement[]
					{
						// For Non Visual Information about the Image,(Embedded - the Id of the Picture the Image Title the Picture Name)
                    	new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties(new OpenXmlElement[]
					    {
                        	new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties(){ Id = shapeId_pm, Name = "Picture" + shapeId_pm.ToString() },
                        	new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties(new OpenXmlElement[]
                    		{
                        		new DocumentFormat.OpenXml.Drawing.PictureLocks() { NoChangeAspect = true }
							})
						}),
                		
						// Picture Data
                    	new DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill(new OpenXmlElement[]
						{
                        	new DocumentFormat.OpenXml.Drawing.Blip(){ Embed = wsDrawingsPart.GetIdOfPart(imagePart), CompressionState = DocumentFormat.OpenXml.Drawing.BlipCompressionValues.Print },
							new DocumentFormat.OpenXml.Drawing.Stretch(new OpenXmlElement[]{ new DocumentFormat.OpenXml.Drawing.FillRectangle() })
						}),
                		
						// Picture Size in the Page
						new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties(new OpenXmlElement[]
						{
						new DocumentFormat.OpenXml.Drawing.Transform2D(new OpenXmlElement[]
						{
						    new DocumentFormat.OpenXml.Drawing.Offset(){ X = 0, Y = 0 },
						    new DocumentFormat.OpenXml.Drawing.Extents(){ Cx = imgWidth, Cy = imgHeight }
						}),
						new DocumentFormat.OpenXml.Drawing.PresetGeometry() { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle }
						})
					}),

					// Third Content Part - Client Data AKA other info
					new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData()
				})
			};

			wsDrawingsPart.WorksheetDrawing.Append(elements);
		}

		/// <summary>
		/// Sets the package creator, and sets title and subject only when Helper.IsNullString
		/// reports them as non-empty.
		/// </summary>
		private void SetPackageProperties_pm()
		{
			spreadsheetDocument.PackageProperties.Creator = "Data-Reports.NET";
			
			if (!Helper.IsNullString(_title_pm))
				spreadsheetDocument.PackageProperties.Title = _title_pm;
			
			if (!Helper.IsNullString(_subject_pm))
				spreadsheetDocument.PackageProperties.Subject = _subject_pm;
		}

		/// <summary>
		/// Merge ranges for the current sheet, written into the worksheet by SaveMergeCells_pm.
		/// </summary>
		private MergeCells mergeCells;
		/// <summary>
		/// Inserts pending merges directly after sheetData, ahead of the margins and drawing as the
		/// schema orders them, then clears the list so a second call does nothing. It also does
		/// nothing before the first sheet exists or when no merge was added.
		/// </summary>
		private void SaveMergeCells_pm()
		{
			if (curSheet == null || mergeCells == null || mergeCells.Count == null || mergeCells.Count == 0)
				return;

			worksheet.InsertAfter(mergeCells, worksheet.Elements<SheetData>().First());

			mergeCells = null;
		}

		/// <summary>
		/// Records a merge from the 1-based cell at (columnIndex, rowIndex) across colSpan extra
		/// columns and rowSpan extra rows. Example: column 2, row 5, colSpan 1, rowSpan 2 merge
		/// columns 2 to 3 and rows 5 to 7.
		/// </summary>
		private void MergeCells_pm(int columnIndex, int rowIndex, int colSpan, int rowSpan, uint styleId)
		{
			if (colSpan == 0 && rowSpan == 0)
				return;

			// The style is set on every existing cell of the range so borders and fill cover the
			// whole merged area; missing cells are skipped.
			if (styleId > 0)
			{
				int n = colSpan + columnIndex;
				int m = rowSpan + rowIndex;
				Excel.Cell cell;
				
				for (int colIdx = columnIndex; colIdx <= n; colIdx++)
				{
					for (int rowIdx = rowIndex; rowIdx <= m; rowIdx++)
					{
						cell = GetCell_pm(colIdx, rowIdx);
						
						if (cell != null)
							cell.StyleIndex = styleId;
					}
				}
			}
			
			string ReferenceFrom = XlsHelper.GetCellReference(columnIndex, rowIndex);
			string ReferenceTo = XlsHelper.GetCellReference(columnIndex + colSpan, rowIndex + rowSpan);
			
			MergeCell mergeCell = new MergeCell() { Reference = new StringValue((ReferenceFrom + ":" + ReferenceTo)) };
			mergeCells.Append(mergeCell);
			
			// Count starts unset on a new MergeCells and is kept equal to the number of ranges.
			if (mergeCells.Count == null)
				mergeCells.Count = 1;
			else
				mergeCells.Count += 1;
		}

		/// <summary>
		/// Draws a line or preset shape between two cell corners with a two-cell anchor, from the
		/// top-left of (colIdx, rowIdx) to the top-left of (colIdx + colSpan, rowIdx + rowSpan),
		/// both 1-based. A span of 0 gives a line along a cell edge. A transparent color or
		/// LineStyle.None adds nothing.
		/// </summary>
		private void AddXlsShapes_pm(int colIdx, int colSpan, int rowIdx, int rowSpan, DocumentFormat.OpenXml.Drawing.ShapeTypeValues shapeType, LineStyle lineStyle, float lineWidth, Color lineColor, bool flipV = false)
		{
			if (lineColor == System.Drawing.Color.Transparent || lineStyle == LineStyle.None)
				return;

			int f_colIdx = colIdx;
			int f_rowIdx = rowIdx;
			int t_colIdx = colIdx + colSpan;
			int t_rowIdx = rowIdx + rowSpan;
			long cx = 0;
			long cy = 0;

			SetDrawingsPart_pm();

			shapeId_pm++;

			var twoCellAnchor = new DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor();

			// Marker ids are 0-based, hence the subtraction of 1.
			var from = new DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker()
			{
				ColumnId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId((f_colIdx - 1).ToString()),
				ColumnOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset("0"),
				RowId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId((f_rowIdx - 1).ToString()),
				RowOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset("0")
			};

			var to = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker()
			{
				ColumnId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId((t_colIdx - 1).ToString()),
				ColumnOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset("0"),
				RowId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId((t_rowIdx - 1).ToString()),
				RowOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset("0")
			};

			var shapeProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties();

			// Offset and extents stay 0 because the two-cell anchor gives position and size;
			// VerticalFlip turns a top-left to bottom-right line into a bottom-left to top-right
			// one.
			shapeProperties.Append(new DocumentFormat.OpenXml.Drawing.Transform2D(new OpenXmlElement[]
			{
				new DocumentFormat.OpenXml.Drawing.Offset() { X = 0, Y = 0 },
				new DocumentFormat.OpenXml.Drawing.Extents() { Cx = cx, Cy = cy }
			}) { VerticalFlip = flipV ? new BooleanValue(true) : null });

			shapeProperties.Append(new DocumentFormat.OpenXml.Drawing.PresetGeometry()
			{
				Preset = shapeType,
				AdjustValueList = new DocumentFormat.OpenXml.Drawing.AdjustValueList()
			});
			
			// Outline width is converted from points to EMUs by XlsHelper.PointToEMU.
			var shapeOutline = new DocumentFormat.OpenXml.Drawing.Outline() { Width = XlsHelper.PointToEMU(lineWidth) };
			shapeOutline.Append(new DocumentFormat.OpenXml.Drawing.SolidFill(
				new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = XlsHelper.ToHexBinaryRGB(lineColor) }
			));			
			shapeOutline.Append(new DocumentFormat.OpenXml.Drawing.PresetDash()
			{
				Val = XlsHelper.GetXlsLineStyle(lineStyle)
			});
			
			shapeProperties.Append(shapeOutline);

			var clientData = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData();

			twoCellAnchor.Append(from);
			twoCellAnchor.Append(to);

			// Lines become connection shapes; other preset types become ordinary shapes with an
			// empty text link.
			if (shapeType == DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line)
			{
				DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape shape = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape() { Macro = "" };
				DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectionShapeProperties shapeNVPr = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectionShapeProperties()
				{
					NonVisualDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties()
					{ Id = shapeId_pm, Name = shapeType.ToString() + shapeId_pm.ToString() },
					NonVisualConnectorShapeDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectorShapeDrawingProperties()
				};
				
				shape.Append(shapeNVPr);
				shape.Append(shapeProperties);
				twoCellAnchor.Append(shape);
			}
			else
			{
				DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape shape = new DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape() { Macro = "", TextLink = "" };
				DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeProperties shapeNVPr = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeProperties()
				{
					NonVisualDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties()
					{ Id = shapeId_pm, Name = shapeType.ToString() + shapeId_pm.ToString() },
					NonVisualShapeDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeDrawingProperties()
				};
                
				shape.Append(shapeNVPr);
				shape.Append(shapeProperties);
				twoCellAnchor.Append(shape);
			}

			twoCellAnchor.Append(clientData);
			wsDrawingsPart.WorksheetDrawing.Append(twoCellAnchor);
		}
	}
}
