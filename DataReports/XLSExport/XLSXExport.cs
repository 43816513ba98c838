/*
 * Supports the spreadsheet export with static conversions and small holder types. XlsHelper
 * converts inches and points into EMU and maps report shape and line styles to DrawingML presets.
 * It also tests whether a value is a boxed number, formats colors as hex strings and builds
 * A1-style cell references. The template classes keep lists of already created cell styles per
 * section and per control. ControlTemplate.GetStyle searches such a list for a style whose border,
 * colors and text settings match a text box or label, preferring one whose fill also matches the
 * row background.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using C           = DocumentFormat.OpenXml.Drawing;
using X14         = DocumentFormat.OpenXml.Office2010.Excel;
using XEL         = DocumentFormat.OpenXml.Drawing.Charts;
using LocalBorder = DocumentFormat.OpenXml.Spreadsheet.Border;


namespace DataReports.XLSExport
{
    class XlsHelper
    {
        #region Convert Inch/Point into English Metric Units (EMU) 
        /// <summary>
        /// One inch is 914400 EMU. The cast truncates, so 0.5 gives 457200 and any fraction of an
        /// EMU is dropped.
        /// </summary>
        internal static int InchToEMU(float val)
        {
            return (int)(914400 * val);
        }
        /// <summary>
        /// One point is 12700 EMU, so 72 points equal one inch (914400) and 10.5 points give
        /// 133350.
        /// </summary>
        internal static int PointToEMU(float val)
        {
            return (int)(12700 * val);
        }
        #endregion

        /// <summary>
        /// Only Rectangle and Ellipse have their own preset; every other shape style becomes a
        /// rectangle.
        /// </summary>
        internal static C.ShapeTypeValues GetXlsShapeStyle(ShapeStyle shpStyle)
        {
            C.ShapeTypeValues ret = C.ShapeTypeValues.Rectangle;
            switch (shpStyle)
            {
                case ShapeStyle.Rectangle: ret = C.ShapeTypeValues.Rectangle; break;
                case ShapeStyle.Ellipse: ret = C.ShapeTypeValues.Ellipse; break;
                default: ret = C.ShapeTypeValues.Rectangle; break;
            }
            return ret;
        }
        internal static C.PresetLineDashValues GetXlsLineStyle(LineStyle lineStyle)
        {
            C.PresetLineDashValues ret = C.PresetLineDashValues.Solid;
            switch (lineStyle)
            {
                case LineStyle.Solid:  ret = C.PresetLineDashValues.Solid; break;
                case LineStyle.Dot:    ret = C.PresetLineDashValues.Dot;   break;
                case LineStyle.Dash:   ret = C.PresetLineDashValues.Dash;  break;
                case LineStyle.DashDot: ret = C.PresetLineDashValues.DashDot; break;
                // DashDotDot maps to the system dash-dot-dot preset, and any unlisted style falls
                // back to solid.
                case LineStyle.DashDotDot: ret = C.PresetLineDashValues.SystemDashDotDot; break;
                default: ret = C.PresetLineDashValues.Solid; break;
            }
            return ret;
        }

        internal static bool IsNumber(object value)
        {
            // Only boxed numeric primitives and decimal count as numbers. Null, strings holding
            // digits, char and bool all return false.
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        internal static DocumentFormat.OpenXml.HexBinaryValue ToHexBinaryRGB(Color c)
        {
            // Alpha is dropped, so a color with red 255, green 0 and blue 128 gives FF0080.
            return DocumentFormat.OpenXml.HexBinaryValue.FromString(c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
        }
        internal static DocumentFormat.OpenXml.HexBinaryValue ToHexBinaryARGB(Color c)
        {
            // Alpha comes first, so the same color fully opaque gives FFFF0080.
            return DocumentFormat.OpenXml.HexBinaryValue.FromString(c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
        }

        #region Convert row and col index to Excel Cell Reference in alphabet
        // NOTE: for excel, columnIndex start from 1, not 0. 
        internal static string GetCellReference(int columnIndex, int rowIndex)
        {
            // Column 3 and row 7 give C7.
            return GetExcelColumnName_pm(columnIndex) + rowIndex.ToString();
        }
        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26, where no letter stands
        /// for zero. For 28, (28-1)%26 = 1 gives B, then (28-1)/26 = 1 gives A, so the result is
        /// AB. For 26, the modulo is 25, which gives Z, and the dividend drops to 0, so the result
        /// is Z. Zero or negative input yields an empty string.
        /// </summary>
        private static string GetExcelColumnName_pm(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            int modulo;
            while (dividend > 0)
            {
                modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }
        #endregion

        internal bool IsOverlapControl(mainPageRow mPRow_pm)
        {
            return false;
        }

    }

    /// <summary>
    /// Orders page fields by ascending Y only. Fields at equal Y compare as 0, and List.Sort is
    /// unstable, so their relative order is not kept.
    /// </summary>
    class PFSortTop : IComparer<PageField>
    {
        public int Compare(PageField x, PageField y)
        {
            int ret = 0;
            if (x.Y > y.Y) ret = 1;
            else if (x.Y < y.Y) ret = -1;
            return ret;
        }
    }

    /// <summary>
    /// Pairs a cell format with its style id and the fill color it was built with. GetStyle
    /// compares that fill color with the row background.
    /// </summary>
    class XlsCellStyle
    {
        internal UInt32 StyleId = 0;
        internal System.Drawing.Color FillColor;
        internal DocumentFormat.OpenXml.Spreadsheet.CellFormat CellStyle;

        internal XlsCellStyle(UInt32 styleId_pm, DocumentFormat.OpenXml.Spreadsheet.CellFormat CellStyle_pm, System.Drawing.Color fillColor_pm)
        {
            StyleId = styleId_pm;
            CellStyle = CellStyle_pm;
            FillColor = fillColor_pm;
        }
    }
    /// <summary>
    /// Holds one cached style plus a field for each kind of control. The text box overload of
    /// GetStyle reads tbxField, and the label overload reads lblField, from every entry it scans.
    /// </summary>
    class XlsCellStyleTemplate
    {
        internal ControlType cType;
        internal int FRIndex;
        internal PageField PF;
        internal TextBoxField tbxField;
        internal LabelField lblField;
        internal LineField linField;
        internal CheckBoxField cbxField;
        internal PictureField picField;
        internal ShapeField shpField;
        internal PageField pbField;
        internal RichTextField rtfField;
        internal PageSRField srField;
        internal BarcodeField barField;
        internal CrossSectionField crossSectionField;
        internal ChartField chartField;

        internal XlsCellStyle CellStyle;
    }

    class ControlTemplate
    {
        internal int ColIdx = 0;
        internal int ColSpan = 0;
        internal List<XlsCellStyleTemplate> CellStyles = new List<XlsCellStyleTemplate>();

        /// <summary>
        /// Scans the cached styles for one whose border, color data and text data equal the text
        /// box's. The search stops with setBackColor_pm false at a match whose fill equals the row
        /// background, or at any match when the row is transparent. Otherwise the last match found
        /// is returned with setBackColor_pm true, and with no match the result is null with the
        /// flag still true. Neither ref argument is reassigned.
        /// </summary>
        internal static XlsCellStyle GetStyle(ref TextBoxField tbxField, ref ControlTemplate template_pm, System.Drawing.Color rowBackColor_pm, out bool setBackColor_pm)
        {
            setBackColor_pm = true;
            XlsCellStyle ret = null;
            List<XlsCellStyleTemplate> cellStyles = template_pm.CellStyles;
            int limit = cellStyles.Count;
            for (int i = 0; i < limit; i++)
            {
                XlsCellStyleTemplate cst = cellStyles[i];
                TextBoxField tmpTbxField = cst.tbxField;
                if (tmpTbxField.border == tbxField.border
                    && ColorData.IsEqual(tmpTbxField.colordata, tbxField.colordata)
                    && TextData.IsEqual(tmpTbxField.textdata, tbxField.textdata))
                {
                    ret = cst.CellStyle;
                    if (rowBackColor_pm == Color.Transparent || ret.FillColor == rowBackColor_pm)
                    {
                        setBackColor_pm = false;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same search as the text box overload, applied to label fields.
        /// </summary>
        internal static XlsCellStyle GetStyle(ref LabelField lblField, ref ControlTemplate template_pm, System.Drawing.Color rowBackColor_pm, out bool setBackColor_pm)
        {
            setBackColor_pm = true;
            XlsCellStyle ret = null;
            List<XlsCellStyleTemplate> cellStyles = template_pm.CellStyles;
            int limit = cellStyles.Count;
            for (int i = 0; i < limit; i++)
            {
                XlsCellStyleTemplate cst = cellStyles[i];
                LabelField tmplblField = cst.lblField;
                if (tmplblField.border == lblField.border
                    && ColorData.IsEqual(tmplblField.colordata, lblField.colordata)
                    && TextData.IsEqual(tmplblField.textdata, lblField.textdata))
                {
                    ret = cst.CellStyle;
                    if (rowBackColor_pm == Color.Transparent || ret.FillColor == rowBackColor_pm)
                    {
                        setBackColor_pm = false;
                        break;
                    }
                }
            }
            return ret;
        }
    }
    
    /// <summary>
    /// Per-section cache holding its own style list plus control templates looked up by string key.
    /// </summary>
    class SectionTemplate
    {
        internal int ColIdx = 0;
        internal int ColSpan;

        internal List<XlsCellStyleTemplate> CellStyles = new List<XlsCellStyleTemplate>();
        internal Dictionary<string, ControlTemplate> controlTemplates = new Dictionary<string, ControlTemplate>();
    }

    /// <summary>
    /// Pairs a spreadsheet font element with its font id.
    /// </summary>
    class XlsFont
    {
        internal uint FontId = 0;
        internal DocumentFormat.OpenXml.Spreadsheet.Font Font;

        internal XlsFont(UInt32 fontId, DocumentFormat.OpenXml.Spreadsheet.Font font)
        {
            FontId = fontId;
            Font = font;
        }
    }
}
