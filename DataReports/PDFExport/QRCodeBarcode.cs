/*
 * Encodes and draws QR codes through the shared 2D barcode base. The error correction level and
 * the character set name are stored here. EncodeData_gm turns CodeText into the bit matrix that
 * the base class measures and draws. The result is cached until a setter clears initialized_gm.
 * Encoder hints are added only for settings that differ from their defaults.
 */
using System.Collections.Generic;
using dbAutoTrack.Barcode2D;
using dbAutoTrack.Barcode2D.QRCode;

namespace DataReports.PDFExport
{
    /// <summary>
	/// QRCodeBarcode allows encoding, and rendering of QRCode barcodes within a PDFGraphics.
	/// </summary>
	public class QRCodeBarcode : BarcodeGraphics2D
    {
        #region Members

        /// <summary>
        /// Level L is the default, and at L no error correction hint is sent.
        /// </summary>
        ErrorCorrectionLevel _errorCorrectionLevel;
        /// <summary>
        /// A character set name, not an Encoding object. It is passed to the encoder as a string.
        /// </summary>
        string _encoding;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public QRCodeBarcode()
            : base(Graphics.BarCodeType.QRCode, 4)
        {
            // These defaults match the comparisons in EncodeData_gm, so a new instance encodes
            // with no hints at all.
            this._errorCorrectionLevel = ErrorCorrectionLevel.L;
            this._encoding = Encoder.DEFAULT_BYTE_MODE_ENCODING;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Error correction level to use within the barcode
        /// </summary>
        public ErrorCorrectionLevel ErrorCorrectionLevel
        {
            get { return this._errorCorrectionLevel; }
            set
            {
                this._errorCorrectionLevel = value;
                // Clearing the flag makes the next MeasureSize or Draw_gm call rebuild the matrix.
                this.initialized_gm = false;
            }
        }

        /// <summary>
        /// Encoding Format
        /// </summary>
        public string Encoding
        {
            get { return this._encoding; }
            set
            {
                this._encoding = value;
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
            // The cached matrix is reused unless it was never built or a setting has changed
            // since.
            if (this.bitMatrix_gm == null || !this.initialized_gm)
            {
                QRCodeWriter writer = new QRCodeWriter();
                Dictionary<EncodeHintType, object> options =
                    new Dictionary<EncodeHintType, object>();
                if (this._errorCorrectionLevel != ErrorCorrectionLevel.L)
                {
                    options.Add(
                        EncodeHintType.ERROR_CORRECTION, this._errorCorrectionLevel
                        );
                }
                // String != compares by value, so a name equal to the default adds no hint. A name
                // differing only in letter case does add one.
                if (this._encoding != Encoder.DEFAULT_BYTE_MODE_ENCODING)
                {
                    options.Add(
                        EncodeHintType.CHARACTER_SET, this._encoding
                        );
                }
                // The hint is added only when ECI is disabled. The false case is left to the
                // encoder's default.
                if (this.DisableECI)
                {
                    options.Add(
                        EncodeHintType.DISABLE_ECI, this.DisableECI
                        );
                }

                // An empty option set is passed as null. An exception from encode leaves the old
                // matrix and flag untouched; Draw_gm swallows it, but MeasureSize lets it
                // propagate.
                this.bitMatrix_gm =
                    writer.encode(
                        CodeText, BarcodeFormat.QR_CODE, 1, 1,
                        options.Count > 0 ? options : null);
                // The flag is set only after a successful encode, so a failed encode is retried on
                // the next call.
                this.initialized_gm = true;
            }
        }

        #endregion

    }
}
