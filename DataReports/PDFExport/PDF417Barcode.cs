using System.Collections.Generic;
using System.Text;
using dbAutoTrack.Barcode2D;
using dbAutoTrack.Barcode2D.PDF417;

namespace DataReports.PDFExport
{
    /// <summary>
    /// PDF417Barcode allows encoding, and rendering of PDF417 barcodes within a PDFGraphics
    /// </summary>
    public class PDF417Barcode : BarcodeGraphics2D
    {
        #region Constants

        /// <summary>
        /// These defaults must match the values compared in EncodeData_gm: only a range that
        /// differs from them is sent as a dimensions hint.
        /// </summary>
        private const int MINCOLS = 2;
        private const int MAXCOLS = 30;
        private const int MAXROWS = 30;
        private const int MINROWS = 2;

        #endregion

        #region Members

        PDF417ErrorCorrectionLevel _errorCorrectionLevel;

        bool _isCompact;
        Compaction _compaction;
        int _minCols;
        int _maxCols;
        int _maxRows;
        int _minRows;

        System.Text.Encoding _encoding;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PDF417Barcode()
            : base(Graphics.BarCodeType.PDF417, 4)
        {
            this._errorCorrectionLevel = PDF417ErrorCorrectionLevel.L2;
            this._encoding = PDF417HighLevelEncoder.DEFAULT_ENCODING;

            this._isCompact = false;
            this._compaction = Compaction.AUTO;
            this._minCols = MINCOLS;
            this._maxCols = MAXCOLS;
            this._maxRows = MAXROWS;
            this._minRows = MINROWS;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Encoding to use when representing certain characters within the barcode
        /// </summary>
        public System.Text.Encoding Encoding
        {
            get { return this._encoding; }
            set
            {
                this._encoding = value;
                this.initialized_gm = false;
            }
        }

        /// <summary>
        /// Error correction level to use within the barcode
        /// </summary>
        public PDF417ErrorCorrectionLevel ErrorCorrectionLevel
        {
            get { return this._errorCorrectionLevel; }
            set
            {
                this._errorCorrectionLevel = value;
                this.initialized_gm = false;
            }
        }

        /// <summary>
		/// If true, enables the more compact mode, will create a barcode in compact mode.
		/// </summary>
		public bool IsCompact
		{
			get { return this._isCompact; }
			set
			{
				this._isCompact = value;
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// Minimum number of columns to use when creating the barcode.
		/// </summary>
		public int MinCols
		{
			get { return this._minCols; }
			set
			{
				this._minCols = value;
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// Maximum number of columns to use when creating the barcode.
		/// </summary>
		public int MaxCols
		{
			get { return this._maxCols; }
			set
			{
				this._maxCols = value;
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// Maximum number of rows to use when creating the barcode.
		/// </summary>
		public int MaxRows
		{
			get { return this._maxRows; }
			set
			{
				this._maxRows = value;
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// Minimum number of rows to use when creating the barcode.
		/// </summary>
		public int MinRows
		{
			get { return this._minRows; }
			set
			{
				this._minRows = value;
				this.initialized_gm = false;
			}
		}

		#endregion

        #region Override Functions

        /// <summary>
        /// Encodes the barcode using the current settings
        /// </summary>
        internal override void EncodeData_gm()
        {
            if (this.bitMatrix_gm == null || !this.initialized_gm)
            {
                PDF417Writer writer = new PDF417Writer();
                Dictionary<EncodeHintType, object> options =
                    new Dictionary<EncodeHintType, object>();
                // The compact hint is added only when it is false, so IsCompact = true is never
                // passed explicitly and relies on the writer's own default.
                if (!this.IsCompact)
                {
                    // if not compact, only add compact so that iText decodes correctly
                    options.Add(
                        EncodeHintType.PDF417_COMPACT, this.IsCompact);
                }
                // _compaction has no setter and is fixed at AUTO in the constructor, so this hint
                // is never added with the shown code.
                if (this._compaction != Compaction.AUTO)
                {
                    options.Add(
                        EncodeHintType.PDF417_COMPACTION, this._compaction);
                }
                // If any row or column bound differs from the defaults, all four are sent
                // together, so changing one bound still constrains the other three.
                if (this._minCols != MINCOLS ||
                    this._minRows != MINROWS ||
                    this._maxCols != MAXCOLS ||
                    this._maxRows != MAXROWS)
                {
                    Dimensions dimensions =
                        new Dimensions(this._minCols, this._maxCols, this._minRows, this._maxRows);
                    options.Add(
                        EncodeHintType.PDF417_DIMENSIONS, dimensions);
                }

                if (this._errorCorrectionLevel != PDF417ErrorCorrectionLevel.L2)
                {
                    options.Add(
                        EncodeHintType.ERROR_CORRECTION, this._errorCorrectionLevel
                        );
                }

                // A null Encoding falls back to the writer's default, and the character set is
                // passed by its WebName.
                if (this._encoding != null && this._encoding != PDF417HighLevelEncoder.DEFAULT_ENCODING)
                {
                    options.Add(
                        EncodeHintType.CHARACTER_SET, this._encoding.WebName
                        );
                }

                if (this.DisableECI)
                {
                    options.Add(
                        EncodeHintType.DISABLE_ECI, this.DisableECI
                        );
                }

                this.bitMatrix_gm =
                    writer.encode(
                        CodeText, BarcodeFormat.PDF_417, 1, 1,
                        options.Count > 0 ? options : null);
                // The matrix is marked current only after a successful encode; if encode throws,
                // the flag stays false and the next call retries.
                this.initialized_gm = true;
            }
        }

        #endregion

    }
}
