using System.Collections.Generic;
using System.Text;
using dbAutoTrack.Barcode2D;
using dbAutoTrack.Barcode2D.DataMatrix;

namespace DataReports.PDFExport
{
	/// <summary>
	/// DataMatrixBarcode allows encoding, and rendering of DataMatrix barcodes within a PDFGraphics.
	/// </summary>
	public class DataMatrixBarcode : BarcodeGraphics2D
	{
		#region Members

		/// <summary>
		/// Default margin in page units on each side of the symbol.
		/// </summary>
		private const int WHITE_SPACE = 4;


		DataMatrixEncoder _encoderType;
		SymbolShapeHint _symbolShape;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public DataMatrixBarcode()
			: base(Graphics.BarCodeType.DataMatrix, WHITE_SPACE)
		{
			this._encoderType = DataMatrixEncoder.ASCII;
			// Forced square by default; rectangular symbols must be asked for through SymbolShape.
			this._symbolShape = SymbolShapeHint.FORCE_SQUARE;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Selects the barcode encoder. Use DataMatrixEncoder.X12 for DataMatrix ECC200 with
		/// X12 Encoding.
		/// </summary>
		public DataMatrixEncoder EncoderType
		{
			get { return this._encoderType; }
			set
			{
				this._encoderType = value;
				this.initialized_gm = false;
			}
		}

		/// <summary>
		/// Shape of the encoded data can be square, force square, or rectangle
		/// </summary>
		public SymbolShapeHint SymbolShape
		{
			get { return this._symbolShape; }
			set
			{
				this._symbolShape = value;
				this.initialized_gm = false;
			}
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Encodes the barcode using the current settings
		/// </summary>
		internal override void EncodeData_gm()
		{
			if (this.bitMatrix_gm == null || !this.initialized_gm)
			{
                DataMatrixWriter writer = new DataMatrixWriter();
				Dictionary<EncodeHintType, object> options =
					new Dictionary<EncodeHintType, object>();
				// A hint is only passed when it differs from the writer's default. If no hints are
				// set, null is passed instead of an empty dictionary.
				if (this._symbolShape != SymbolShapeHint.FORCE_NONE)
				{
					options.Add(
						EncodeHintType.DATA_MATRIX_SHAPE, this._symbolShape
						);
				}

				if (this._encoderType != DataMatrixEncoder.ASCII)
				{
					options.Add(
						EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION, (int)this._encoderType
						);
				}

				// A requested size of 1x1 means the writer returns its natural module matrix;
				// scaling is done in Draw_gm.
				this.bitMatrix_gm =
					writer.encode(
						CodeText, BarcodeFormat.DATA_MATRIX, 1, 1,
						options.Count > 0 ? options : null);
				this.initialized_gm = true;
			}
		}

		#endregion
	}
}
