using System.Collections.Generic;
using DataReports.PDFExport.Graphics;
using solroRio.Barcode2D;
using solroRio.Barcode2D.Aztec;


namespace DataReports.PDFExport
{
	/// <summary>
	/// 2D Aztec barcode symbology. It is suited for encoding large amounts of data
	/// and uses Reed-Solomon error correction.
	/// </summary>
	public class AztecBarcode : BarcodeGraphics2D
	{
		/// <summary>
		/// default ISO-8859-1 character set is used for encoding
		/// </summary>
		private const string DEFAULT_ENCODING = "ISO-8859-1";

        // Member variables
		private int _errorCorrectionPercent_pm;
		private int _layers_pm;
        private string _encoding_pm;

		/// <summary>
		/// Constructor for the Aztec barcode
		/// </summary>
        public AztecBarcode() : base(BarCodeType.Aztec, 4)
		{
			this._errorCorrectionPercent_pm = 33;
			// Zero means no layer count is requested.
			this._layers_pm = 0;
			_encoding_pm = DEFAULT_ENCODING;
		}

		/// <summary>
		/// The percent of errors allowed to be corrected as a percentage of the total data capacity
		/// </summary>
		public int ErrorCorrectionPercent
		{
			get { return this._errorCorrectionPercent_pm; }
			set
			{
				this._errorCorrectionPercent_pm = value;
				// Clearing the flag makes the next EncodeData_gm call rebuild the matrix with the
				// new value.
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// The number of layers the symbol has
		/// </summary>
		public int Layers
		{
			get { return this._layers_pm; }
			set
			{
				this._layers_pm = value;
				this.initialized_gm = false;
			}
		}


		public string Encoding
		{
			get { return _encoding_pm; }
			set
			{
				_encoding_pm = value;
				this.initialized_gm = false;
			}
		}


        /// <summary>
        /// Encode the data with the aztec encoding
        /// </summary>
        internal override void EncodeData_gm()
        {
			// Re-encodes only when nothing is cached or a setter cleared the flag; otherwise the
			// cached bit matrix is reused.
			if (this.bitMatrix_gm == null || !this.initialized_gm)
            {
				AztecWriter aztec = new AztecWriter();
				Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();

				// Hints are added only for values that differ from the constructor defaults, so a
				// default setting leaves the choice to the writer.
				if (this._encoding_pm != DEFAULT_ENCODING)
				{
					hints.Add(EncodeHintType.CHARACTER_SET, this._encoding_pm);
				}
				if(this._errorCorrectionPercent_pm != 33)
				{
					hints.Add(EncodeHintType.ERROR_CORRECTION, this._errorCorrectionPercent_pm);
				}
				if(this._layers_pm != 0)
				{
					hints.Add(EncodeHintType.AZTEC_LAYERS, this._layers_pm);
				}

				// Width and height of 1 are passed as minimums; the matrix comes out at whatever
				// size the symbol needs. The hint dictionary goes only when non-empty, else null.
				this.bitMatrix_gm = aztec.encode(this.CodeText, BarcodeFormat.AZTEC, 1, 1, hints.Count > 0 ? hints : null);
				this.initialized_gm = true;
			}
		}
	}
}
