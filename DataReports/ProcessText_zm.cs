/*
 * Breaks a string into lines that fit a given width, measuring in inches, and returns them as
 * TextLine and NewLine objects. Process walks the text, treats \r\n, \r and \n as breaks, and asks
 * ProcessWord_pm for each next word or whitespace run together with its size. Each piece is then
 * added to the current line, starts a new line, or is cut by average character width when it is
 * wider than the bound. Sizes come from GetCharRangeHeight_pm, which moves from GDI+ measuring to
 * cached font metrics once Arabic letters appear in right-to-left text. The static StringFormat is
 * shared by all instances; Process may set its right-to-left flag while running and restores the
 * saved flags in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

namespace DataReports
{
    public class ProcessText_zm
    {
        string _txtInput_pm;
        int _txtLen_pm;
        Font _font_pm;
        float _boundWidth_pm;
        SizeF _spaceSize_pm;
        bool _rightToLeft_pm;
        bool _hasArabicTxt_pm;

        private bool _IsPartialTrust_pm;
        private ComplexFont _ttfMetric_pm;
        private Dictionary<string, ComplexFont> _ttfMetricList_pm;

        /// <summary>
        /// Measured at the start of each Process call to give the size of one space, which lets
        /// pure space runs be sized without measuring them.
        /// </summary>
        static private string space_pm = " ";
        /// <summary>
        /// Two line breaks are measured together and the height is divided by two, giving the
        /// height of one empty line.
        /// </summary>
        static private string dummyLine_pm = "\n\n";
        static private StringFormatFlags defaultFlags_pm;
        /// <summary>
        /// Static, so it is shared by every instance. The typographic format adds no padding around
        /// the measured ranges.
        /// </summary>
        internal static StringFormat sf = (StringFormat) StringFormat.GenericTypographic.Clone();
        static internal TextLine[] DummyLines;

        static ProcessText_zm()
        {
            // Without this flag, trailing spaces measure as zero width, so the single-space size
            // and space runs would come out empty.
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            defaultFlags_pm = sf.FormatFlags;
            DummyLines = new TextLine[] { new TextLine() };
        }

        public ProcessText_zm()
        {
            // Checked once per instance. Under partial trust, SetComplexFont_pm never loads font
            // metrics, so measuring always goes through GDI+.
            _IsPartialTrust_pm = Helper.IsPartialTrust();
        }

        /// <summary>
        /// Returns null when Helper.IsNullString(txt) is true, and also when no line was produced.
        /// boundWidth_pm is in inches, the unit that GetCharRangeHeight_pm returns, because the two
        /// are compared directly.
        /// </summary>
        internal TextLineBase[] Process(ref Font f, ref string txt, float boundWidth_pm, bool rightToLeft)
        {
            if (Helper.IsNullString(txt))
            {
                return null;
            }

            _font_pm = f;
            _txtInput_pm = txt;
            _txtLen_pm= txt.Length;
            _boundWidth_pm = boundWidth_pm;
            _rightToLeft_pm = rightToLeft;
            // Per-call state is reset because the instance keeps its fields between calls. With no
            // Arabic flag and no metric, the space below is measured through GDI+.
            _hasArabicTxt_pm = false;
            _ttfMetric_pm = null;
            _spaceSize_pm = GetCharRangeHeight_pm(ref space_pm, 0, 1, boundWidth_pm, rightToLeft);
            var lines = new TextLines();
            int indexStartWord = 0;
            int index_zm = 0;
            int sIdx_zm = 0;
            float currentLineWidth = 0;
            float currentLineLength = 0;
            SizeF wordSize_zm = System.Drawing.SizeF.Empty;
            int len_zm;
            bool isNewLine_zm;
            bool isSpace_zm;
            bool hasNewLine_zm = false;
            bool hasArabicWord_zm = false;

            try
            {
                char c;
                // Gives the height of an empty line; for example, if the two breaks measure 0.4
                // inch high, each empty line gets 0.2 inch.
                float txtHeightPerChar = GetCharRangeHeight_pm(ref dummyLine_pm, 0, dummyLine_pm.Length, _boundWidth_pm, rightToLeft).Height/dummyLine_pm.Length;
                bool isStop_zm = false;
                bool isWin_zm = false;

                while (index_zm < _txtLen_pm)
                {
                    hasNewLine_zm = false;
                    c = _txtInput_pm[index_zm];
                    // \r\n counts as one break and consumes two characters; a lone \r or \n
                    // consumes one.
                    if (c == '\r')
                    {
                        if ((index_zm + 1 < _txtLen_pm) && (_txtInput_pm[index_zm + 1] == '\n'))
                        {
                            hasNewLine_zm = true;
                            isWin_zm = true;
                        }
                        else
                        {
                            hasNewLine_zm = true;
                            isWin_zm = false;
                        }
                    }
                    else if (c == '\n')
                    {
                        hasNewLine_zm = true;
                        isWin_zm = false;
                    }

                    if (hasNewLine_zm)
                    {
                        // A line with no measured height gets the empty-line height.
                        if (currentLineLength == 0)
                        {
                            currentLineLength = txtHeightPerChar;
                        }
                        // Text pending since the line start becomes a TextLine; with none, the
                        // break stands alone as a NewLine.
                        if (index_zm > indexStartWord)
                        {
                            lines.Add(new TextLine(ref txt, indexStartWord, index_zm - indexStartWord, currentLineLength));
                        }
                        else
                        {
                            lines.Add(new NewLine(currentLineLength));
                        }
                        index_zm += (isWin_zm) ? 2 : 1;
                        indexStartWord = index_zm;

                        currentLineWidth = 0;
                        currentLineLength = 0;
                    }
                    else
                    {
                        isSpace_zm = false;
                        isNewLine_zm = false;
                        wordSize_zm.Width = 0;
                        wordSize_zm.Height = 0;
                        len_zm = 0;
                        hasArabicWord_zm = false;

                        sIdx_zm = index_zm;
                        ProcessWord_pm(index_zm, out len_zm, out wordSize_zm, out isSpace_zm, out isNewLine_zm, out hasArabicWord_zm);

                        if (((_rightToLeft_pm) && (!_hasArabicTxt_pm)) && (hasArabicWord_zm))
                        {
                            _hasArabicTxt_pm = true;
                            sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }

                        if ((!isNewLine_zm) || (len_zm != 0))
                        {
                            index_zm += len_zm;
                            // The piece overflows the line, for example with a bound of 2.0, a
                            // line of 1.6 so far and a piece 0.5 wide. The width of one character
                            // is taken as the piece's average, because characters are never
                            // measured one by one.
                            if ((currentLineWidth + wordSize_zm.Width) > boundWidth_pm)
                            {
                                float singleWidth_zm = wordSize_zm.Width/ len_zm;

                                if (sIdx_zm > indexStartWord)
                                {
                                    // Keeps on this line as many spaces as fit. With 0.4 left and
                                    // four spaces 0.5 wide (0.125 each), Floor(0.4 / 0.125) = 3
                                    // spaces stay, and one space 0.125 wide carries on as the rest
                                    // of the piece.
                                    if (isSpace_zm && ((boundWidth_pm - currentLineWidth) >= singleWidth_zm))
                                    {
                                        int setLen_zm = (int) Math.Floor((boundWidth_pm - currentLineWidth)/singleWidth_zm);
                                        if (setLen_zm > 0)
                                        {
                                            wordSize_zm.Width -= setLen_zm*singleWidth_zm;
                                            len_zm -= setLen_zm;
                                            sIdx_zm += setLen_zm;
                                        }
                                    }
                                    // Closes the current line just before the piece, or after the
                                    // kept spaces, and starts the next line at what remains.
                                    lines.Add(new TextLine(ref txt, indexStartWord, sIdx_zm - indexStartWord, currentLineLength));
                                    indexStartWord = sIdx_zm;
                                    currentLineWidth = 0;
                                    currentLineLength = 0;
                                }
                                // The next line's height starts from the piece's own height.
                                currentLineLength = wordSize_zm.Height;

                                // The piece alone is wider than the bound, so it is cut into
                                // chunks by average character width. With a bound of 1.0 and a
                                // ten-character word 2.5 wide (0.25 each), the chunks hold 4, 4
                                // and 2 characters.
                                if (wordSize_zm.Width > boundWidth_pm)
                                {
                                    int charFrom_zm = 0;
                                    int i = 0;
                                    float charSetWidth_zm = 0;

                                    // When one average character is already wider than the bound,
                                    // wrapping stops. The main loop is left and the final add is
                                    // skipped, so only the lines made so far are returned.
                                    if (singleWidth_zm > boundWidth_pm)
                                    {
                                        isStop_zm = true;
                                        break;
                                    }
                                    while (i < len_zm)
                                    {
                                        // One more character would pass the bound, so the chunk so
                                        // far becomes a line and this character starts the next
                                        // chunk.
                                        if ((charSetWidth_zm + singleWidth_zm) > boundWidth_pm)
                                        {
                                            lines.Add(new TextLine(ref txt, indexStartWord, i - charFrom_zm, currentLineLength));
                                            indexStartWord += (i - charFrom_zm);
                                            charFrom_zm = i;
                                            currentLineWidth = singleWidth_zm;
                                            charSetWidth_zm = singleWidth_zm;
                                        }
                                        else
                                        {
                                            currentLineWidth += singleWidth_zm;
                                            charSetWidth_zm += singleWidth_zm;
                                        }
                                        i++;
                                    }
                                    if (isStop_zm)
                                    {
                                        break;
                                    }
                                    // The last chunk becomes its own line, and the next piece is
                                    // placed with the line width starting again from zero.
                                    if (i > charFrom_zm)
                                    {
                                        lines.Add(new TextLine(ref txt, indexStartWord, i - charFrom_zm, currentLineLength));
                                        indexStartWord += i - charFrom_zm;
                                        currentLineWidth = 0;
                                    }
                                }
                                else
                                {
                                    // The piece fits on a new line by itself. index_zm - len_zm is
                                    // its start after any kept spaces were removed, so the
                                    // leftover spaces begin the new line.
                                    indexStartWord = index_zm - len_zm;
                                    currentLineWidth = wordSize_zm.Width;
                                    currentLineLength = wordSize_zm.Height;
                                }
                            }
                            else
                            {
                                // The piece fits, so the line widens and the line height becomes
                                // the tallest piece's height.
                                currentLineWidth += wordSize_zm.Width;
                                if(wordSize_zm.Height > currentLineLength)
                                {
                                    currentLineLength = wordSize_zm.Height;
                                }
                            }
                        }
                    }
                }
                // Text left since the last break becomes the final line, unless wrapping stopped
                // early.
                if (!isStop_zm && (index_zm > indexStartWord))
                {
                    lines.Add(new TextLine(ref txt, indexStartWord, index_zm - indexStartWord, currentLineLength));
                    currentLineWidth = 0;
                }
            }
            finally
            {
                // Removes any right-to-left flag that Arabic text set on the shared format, even
                // when measuring throws.
                sf.FormatFlags = defaultFlags_pm;
            }

            return lines.GetLines();
        }

        /// <summary>
        /// Finds the piece that starts at sIdx_pm. It is either the run of non-whitespace
        /// characters before the next whitespace or break, or, when sIdx_pm is on whitespace, the
        /// run of non-break whitespace that follows. A break at sIdx_pm returns isNewLine_pm with
        /// length 0.
        /// </summary>
        private void ProcessWord_pm(int sIdx_pm, out int len_pm, out SizeF wordSize_pm, out bool isSpace_pm, out bool isNewLine_pm, out bool isArabicWord_pm)
        {
            len_pm = 0;
            wordSize_pm = SizeF.Empty;
            isSpace_pm = false;
            isNewLine_pm = false;
            isArabicWord_pm = false;

            char c;
            int spaceLen_zm = -1;

            for (int i = sIdx_pm; i < _txtLen_pm; i++)
            {
                c = _txtInput_pm[i];
                
                bool newLine = ((c == '\n') || (c == '\r'));
                bool isSpace = ((!newLine) && char.IsWhiteSpace(c));

                if (newLine || isSpace)
                {
                    // A word ends at this whitespace or break. Only the word is measured, and the
                    // whitespace is left for the next call.
                    if (i > sIdx_pm)
                    {
                        wordSize_pm = GetCharRangeHeight_pm(ref _txtInput_pm, sIdx_pm, len_pm, _boundWidth_pm, isArabicWord_pm);
                        isSpace_pm = false;
                        return;
                    }
                    if (newLine)
                    {
                        isNewLine_pm = newLine;
                        return;
                    }
                    isSpace_pm = true;
                    // spaceLen_zm is 0 while the run counts as plain spaces and becomes 1 once
                    // other whitespace follows; after that it stays 1, because spaces then take
                    // the second branch. A run that ends at 0 is sized without measuring, as
                    // len_pm times the cached space size; for example, three spaces 0.05 inch wide
                    // give 0.15 inch.
                    spaceLen_zm = (c == ' ') ? 0 : -1;
                    len_pm = (i - sIdx_pm)+1;
                    i++;

                    for (; i < _txtLen_pm; i++)
                    {
                        c = _txtInput_pm[i];
                        if ((spaceLen_zm != 1) && (c == ' '))
                        {
                            spaceLen_zm = 0;
                            len_pm++;
                        }
                        else if (char.IsWhiteSpace(c) && (c != '\n') && (c != '\r'))
                        {
                            spaceLen_zm = 1;
                            len_pm++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (spaceLen_zm == 0)
                    {
                        wordSize_pm.Width = _spaceSize_pm.Width * len_pm;
                        wordSize_pm.Height = _spaceSize_pm.Height;
                        return;
                    }
                    wordSize_pm = GetCharRangeHeight_pm(ref _txtInput_pm, sIdx_pm, len_pm, _boundWidth_pm, isArabicWord_pm);
                    return;
                }
                len_pm++;
                // A character from U+0600 to U+06FF, the Arabic block, marks the word. The first
                // such character also flags the whole text as Arabic, so GetCharRangeHeight_pm
                // uses font metrics from its next measurement on.
                if ((_rightToLeft_pm) && (!isArabicWord_pm) && (c >= '؀') && (c <= 'ۿ'))
                {
                    isArabicWord_pm = true;
                    if (!_hasArabicTxt_pm)
                    {
                        _hasArabicTxt_pm = true;
                        sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                }
            }
            // The text ended inside a word, so what was collected is measured.
            if (len_pm > 0)
            {
                wordSize_pm = GetCharRangeHeight_pm(ref _txtInput_pm, sIdx_pm, len_pm, _boundWidth_pm, isArabicWord_pm);
            }
        }

        /// <summary>
        /// Loads font metrics at most once per Process call and caches them across calls, keyed by
        /// font name and style. Size is left out of the key because the metric calls take the size
        /// in points. Under partial trust nothing is loaded and _ttfMetric_pm stays null.
        /// </summary>
        private void SetComplexFont_pm()
        {
            if (_ttfMetric_pm != null)
            {
                return;
            }
            if (!_IsPartialTrust_pm)
            {
                string key_zl = string.Format("{0}_{1}", _font_pm.Name, _font_pm.Style);
                if (_ttfMetricList_pm == null)
                {
                    _ttfMetricList_pm = new Dictionary<string, ComplexFont>();
                }
                else if (_ttfMetricList_pm.Count > 0)
                {
                    if (_ttfMetricList_pm.ContainsKey(key_zl))
                    {
                        _ttfMetric_pm = _ttfMetricList_pm[key_zl];
                        return;
                    }
                }
                _ttfMetric_pm = new ComplexFont(_font_pm);
                _ttfMetricList_pm.Add(key_zl, _ttfMetric_pm);
            }
        }

        /// <summary>
        /// Replaces text_pm with its shaped letter forms. If shaping reports an error or throws,
        /// the text is returned as given.
        /// </summary>
        static private string DoArabicShaping_pm(ref string text_pm)
        {
            try
            {
                var shaping_zr = new ArabicShaping(ArabicShaping.LETTERS_SHAPE);
                string ret_zl = shaping_zr.shape(text_pm);
                if(!shaping_zr.Error)
                {
                    text_pm = ret_zl;
                }
            }
            catch { }
            return text_pm;
        }

        /// <summary>
        /// Returns the size of a range of characters in inches. Font metrics are used after Arabic
        /// text has been seen and the metrics load without error. Otherwise GDI+ measures the range
        /// in pixels of the 96-dpi measuring bitmap (libgdiplus measures in pixels whatever the page
        /// unit) within the bound width and an effectively unlimited height.
        /// </summary>
        private SizeF GetCharRangeHeight_pm(ref string txt_pm, int rangeSIdx_pm, int rangeLength_pm, float boundWidth_pm, bool isArabicWord_pm)
        {
            if (_hasArabicTxt_pm)
            {
                SetComplexFont_pm();
            }

            // Uses the font-metric path, dividing points by 72 per inch; for example, a width of
            // 36 points gives 0.5 inch. Ascent and descent are added as absolute values so that
            // their signs cannot cancel.
            if ((_ttfMetric_pm != null) && (!_ttfMetric_pm.IsError))
            {
                string txt_zl = txt_pm.Substring(rangeSIdx_pm, rangeLength_pm);

                if (isArabicWord_pm)
                {
                    txt_zl = DoArabicShaping_pm(ref txt_zl);
                }

                float fontSize_zl = _font_pm.SizeInPoints;
                return new SizeF(_ttfMetric_pm.GetTextWidth(txt_zl, fontSize_zl) / 72f, 
                    (Math.Abs(_ttfMetric_pm.GetAscent(fontSize_zl)) + Math.Abs(_ttfMetric_pm.GetDescent(fontSize_zl))) / 72f);
            }

            // Converts inches to pixels of the 96-dpi measuring bitmap, so 2.5 inches becomes 240
            // pixels. The (int) cast below truncates, for example 124.8 to 124.
            boundWidth_pm = boundWidth_pm*96f;
            var g = obtaDexGraphics_zm.GetGraphics_zm();
            // The page unit of the shared graphics is saved and restored in finally, so its unit
            // is kept even when measuring throws.
            GraphicsUnit unit = g.PageUnit;

            g.PageUnit = GraphicsUnit.Display;
            RectangleF txtRange_zm = RectangleF.Empty;
            try
            {
                string txt_zl;
                // For right-to-left text that is not an Arabic word, the range is cut out and
                // measured as its own string starting at 0. Otherwise the range is measured inside
                // the whole text.
                if ((_rightToLeft_pm) && (!isArabicWord_pm))
                {
                    txt_zl = txt_pm.Substring(rangeSIdx_pm, rangeLength_pm);
                    rangeSIdx_pm = 0;
                }
                else
                {
                    txt_zl = txt_pm;
                }

                var ranges = new CharacterRange[] { new CharacterRange(rangeSIdx_pm, rangeLength_pm) };
                var txtBound = new RectangleF(0, 0, (int)boundWidth_pm, 999999f);
                // Sets the range on the shared format. The result holds one region per range,
                // hence the [0].
                sf.SetMeasurableCharacterRanges(ranges);

                txtRange_zm = g.MeasureCharacterRanges(txt_zl, _font_pm, txtBound, sf)[0].GetBounds(g);
            }
            finally
            {
                g.PageUnit = unit;
            }
            // Converts pixels back to inches.
            var size_zr = txtRange_zm.Size;
            size_zr.Width /= 96f;
            size_zr.Height /= 96f;
            return size_zr;
        }

        /// <summary>
        /// Drops the text and the metric cache. Process and SetComplexFont_pm rebuild both, so the
        /// instance can still be used afterwards.
        /// </summary>
        internal void Dispose()
        {
            _txtInput_pm = null;
            _ttfMetric_pm = null;
            if (_ttfMetricList_pm != null)
            {
                _ttfMetricList_pm.Clear();
                _ttfMetricList_pm = null;
            }
        }
    }

    /// <summary>
    /// A break with no text: only its height counts, and StartIndex, Length and Data are empty.
    /// </summary>
    internal class NewLine : TextLineBase
    {
        internal NewLine(float height_pm)
            : base(height_pm)
        {

        }

        internal override int StartIndex
        {
            get { return 0; }
        }

        internal override int Length
        {
            get { return 0; }
        }

        internal override string Data
        {
            get { return null; }
        }

        internal override bool IsNewLine
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A growable list of lines. It starts with 10 slots, also used when a non-positive capacity is
    /// given, and doubles when full; adding an 11th line moves ten items into a 20-slot array.
    /// </summary>
    internal class TextLines
    {
        private TextLineBase[] _items_pm;
        private int _size_pm;

        internal TextLines()
            : this(10)
        {
        }

        internal TextLines(int capacity_pm)
        {
            if (capacity_pm <= 0)
            {
                capacity_pm = 10;
            }
            _items_pm = new TextLineBase[capacity_pm];
        }

        internal TextLineBase this[int index_pm]
        {
            get { return _items_pm[index_pm]; }
        }

        internal int Size
        {
            get { return _size_pm; }
        }

        internal void Add(TextLineBase line_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = line_pm;
            _size_pm++;
        }

        private void CheckCapacity_pm()
        {
            if (_size_pm == _items_pm.Length)
            {
                TextLineBase[] newItems_zl = new TextLineBase[2 * _items_pm.Length];
                Array.Copy(_items_pm, newItems_zl, _size_pm);
                _items_pm = newItems_zl;
                return;
            }
        }

        /// <summary>
        /// Clears the references so removed lines can be collected; the array keeps its capacity.
        /// </summary>
        internal void Clear()
        {
            for (int i = 0; i < _size_pm; i++)
            {
                _items_pm[i] = null;
            }
            _size_pm = 0;
        }

        /// <summary>
        /// Returns a copy trimmed to the used count, or null when nothing was added, which is why
        /// Process can return null for non-empty text.
        /// </summary>
        internal TextLineBase[] GetLines()
        {
            TextLineBase[] lines = null;
            if (_size_pm > 0)
            {
                lines = new TextLineBase[_size_pm];
                Array.Copy(_items_pm, lines, _size_pm);
            }
            return lines;
        }
    }
}
