/*
 * Turns pictures into PDF image XObjects, with an optional soft mask. The GDI+ constructor picks
 * one route: metafiles are rasterised, JPEGs are re-encoded and written as DCT data, and every
 * other image is read as 32-bit ARGB and split into RGB samples and alpha. The other constructors
 * take samples that are already decoded. Register_gm reserves one object number, plus the one
 * after it when alpha exists, and Write_gm writes the image there and the mask at the next number.
 * The IsEqual_gm methods let callers reuse an image already added instead of writing it again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// An image XObject. JPEG images go in as they are (DCTDecode); other bitmaps and metafiles as
	/// 8-bit RGB with Flate, plus a soft mask when a pixel is not opaque and the level allows one.
	/// </summary>
	public class PDFImage : PdfObject
	{
		internal int _hashCode_gm;
		internal bool _mask_gm;
		internal PDFImage _imageMask_gm;
		internal int _frameindex_gm;
		/// <summary>
		/// A resolution of zero or less in the source keeps the 96 dpi default.
		/// </summary>
		internal float dpiX_gm = 96, dpiY_gm = 96;
		int _width_pm, _height_pm, _components_pm = 3;
		byte[] _data_pm, _alpha_pm;
		bool _dct_pm;
		string _lookup_pm;
		Image _source_pm;
		ColorSpace _cs_pm;

		internal PDFImage(Image image, int hash, int index, DocumentBase doc, ColorSpace cs, bool mask, PDFImage maskImg, int frame)
			: base(doc)
		{
			_hashCode_gm = hash;
			_mask_gm = mask;
			_imageMask_gm = maskImg;
			_frameindex_gm = frame;
			_source_pm = image;
			_cs_pm = cs;
			if (image.HorizontalResolution > 0) dpiX_gm = image.HorizontalResolution;
			if (image.VerticalResolution > 0) dpiY_gm = image.VerticalResolution;
			if (frame > 0 && image.FrameDimensionsList.Length > 0)
				image.SelectActiveFrame(new FrameDimension(image.FrameDimensionsList[0]), frame);
			if (image is Metafile)
				Rasterise_pm(image);
			else if (image.RawFormat.Equals(ImageFormat.Jpeg))
				LoadJpeg_pm(image);
			else
				LoadBitmap_pm(image);
		}

		/// <summary>Raw 8-bit samples: RGB, or palette indices when csLookup holds the palette.</summary>
		internal PDFImage(int w, int h, ContentStream_gm data, byte[] mask, int maskColorIndex, string csLookup, ColorSpace cs, int hash, int index, DocumentBase doc)
			: base(doc)
		{
			_width_pm = w;
			_height_pm = h;
			// Only the first Size_gm bytes of the stream's buffer are copied, since the buffer may
			// be longer than its content.
			_data_pm = new byte[data.Size_gm];
			Array.Copy(data.Data_gm, _data_pm, _data_pm.Length);
			_alpha_pm = mask;
			_lookup_pm = csLookup;
			// Gray and palette images have one component per pixel, CMYK has four, and anything
			// else is taken as RGB.
			_components_pm = cs == ColorSpace.Gray || csLookup != null ? 1 : cs == ColorSpace.CMYK ? 4 : 3;
			_hashCode_gm = hash;
			_frameindex_gm = -1;
		}

		protected PDFImage(int hash, DocumentBase doc, bool mask, int w, int h, int components, byte[] data, byte[] alpha)
			: base(doc)
		{
			_hashCode_gm = hash;
			_mask_gm = mask;
			_width_pm = w;
			_height_pm = h;
			_components_pm = components;
			_data_pm = data;
			_alpha_pm = alpha;
			_frameindex_gm = -1;
		}

		public int Width
		{
			get { return _width_pm; }
		}

		public int Height
		{
			get { return _height_pm; }
		}

		public object ImageMask
		{
			get { return _imageMask_gm; }
		}

		public object TransparentMask
		{
			get { return _alpha_pm; }
		}

		internal override void SetNameRef_gm(int index)
		{
			NameRef_gm = "I" + index.ToString(Helper_gm.InvariantCulture);
		}

		internal bool IsEqual_gm(int hash, bool mask, PDFImage maskImg, int frame)
		{
			// A hash of -1 never matches. The mask images are compared by reference, so an equal
			// but separate mask counts as different.
			return hash != -1 && _hashCode_gm == hash && _mask_gm == mask && (object)_imageMask_gm == (object)maskImg && _frameindex_gm == frame;
		}

		internal bool IsEqual_gm(Image image, int hash, ColorSpace cs, bool mask, PDFImage maskImg, int frame)
		{
			return (object)_source_pm == (object)image && _cs_pm == cs && IsEqual_gm(hash, mask, maskImg, frame);
		}

		void LoadJpeg_pm(Image image)
		{
			// GDI+ keeps no copy of the file's bytes, so the picture is written again as JPEG, at a
			// quality that loses little.
			MemoryStream ms = new MemoryStream();
			ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
			EncoderParameters quality = new EncoderParameters(1);
			quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
			image.Save(ms, jpeg, quality);
			_data_pm = ms.ToArray();
			_dct_pm = true;
			_width_pm = image.Width;
			_height_pm = image.Height;
			// The component count comes from the frame header (SOF0..SOF15 but not DHT/JPG/DAC).
			for (int i = 2; i + 9 < _data_pm.Length;)
			{
				if (_data_pm[i] != 0xFF) break;
				int marker = _data_pm[i + 1], len = (_data_pm[i + 2] << 8) | _data_pm[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					// In a frame header the component count comes after the marker (2 bytes), the
					// length (2), the precision (1), the height (2) and the width (2), which puts
					// it at i + 9.
					_components_pm = _data_pm[i + 9];
					break;
				}
				i += 2 + len;
			}
		}

		void Rasterise_pm(Image image)
		{
			// Metafiles are drawn at 150 dpi; under Mono a recorded metafile may draw nothing.
			int w = Math.Max(1, (int)(image.Width * 150 / dpiX_gm)), h = Math.Max(1, (int)(image.Height * 150 / dpiY_gm));
			using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
			{
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
					g.DrawImage(image, 0, 0, w, h);
				// The resolution becomes 150 to match the bitmap that was just drawn.
				dpiX_gm = dpiY_gm = 150;
				LoadBitmap_pm(bmp);
			}
		}

		void LoadBitmap_pm(Image image)
		{
			_width_pm = image.Width;
			_height_pm = image.Height;
			using (Bitmap bmp = new Bitmap(_width_pm, _height_pm, PixelFormat.Format32bppArgb))
			{
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
				{
					// Where the level allows no soft mask (PDF/A-1) the image is laid on white, opaque.
					if (doc_gm.PdfAValidator != null && !doc_gm.PdfAValidator.AllowSMask) g.Clear(Color.White);
					g.DrawImage(image, 0, 0, _width_pm, _height_pm);
				}
				// Redrawing into a fresh 32bppArgb bitmap gives the same layout whatever the
				// source format was.
				BitmapData bd = bmp.LockBits(new Rectangle(0, 0, _width_pm, _height_pm), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				byte[] argb = new byte[bd.Stride * _height_pm];
				Marshal.Copy(bd.Scan0, argb, 0, argb.Length);
				bmp.UnlockBits(bd);
				_data_pm = new byte[_width_pm * _height_pm * 3];
				byte[] alpha = new byte[_width_pm * _height_pm];
				bool transparent = false;
				for (int y = 0; y < _height_pm; y++)
				{
					for (int x = 0; x < _width_pm; x++)
					{
						// Rows are addressed by Stride, which may include padding beyond 4 ×
						// width.
						int s = y * bd.Stride + 4 * x, d = y * _width_pm + x;
						// In memory the pixel bytes run blue, green, red, alpha, so they are
						// reordered into RGB here.
						_data_pm[3 * d] = argb[s + 2];
						_data_pm[3 * d + 1] = argb[s + 1];
						_data_pm[3 * d + 2] = argb[s];
						alpha[d] = argb[s + 3];
						transparent |= argb[s + 3] != 255;
					}
				}
				// Alpha is kept only if some pixel is not fully opaque. After the white clear for
				// PDF/A every pixel is opaque, so no mask is made.
				_alpha_pm = transparent ? alpha : null;
			}
		}

		internal override void Register_gm(DocumentBase doc)
		{
			CheckDocument_gm(doc);
			if (objIndex_gm > 0)
				return;
			objIndex_gm = doc_gm.RegisterNewObject_gm();
			// The soft mask takes the number right after the image, which Write_gm relies on as
			// objIndex_gm + 1.
			if (_alpha_pm != null)
				doc_gm.RegisterNewObject_gm();
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			string cs = _components_pm == 1 ? "/DeviceGray" : _components_pm == 4 ? "/DeviceCMYK" : "/DeviceRGB";
			if (_lookup_pm != null)
				cs = string.Format("[/Indexed /DeviceRGB {0} <{1}>]", _lookup_pm.Length / 6 - 1, _lookup_pm);
			string extra = _alpha_pm != null ? string.Format(" /SMask {0} 0 R", objIndex_gm + 1) : "";
			WriteImage_pm(bs, objIndex_gm, cs, _data_pm, _dct_pm, extra);
			if (_alpha_pm != null)
				WriteImage_pm(bs, objIndex_gm + 1, "/DeviceGray", _alpha_pm, false, "");
		}

		void WriteImage_pm(BufferStream_gm bs, int n, string cs, byte[] data, bool dct, string extra)
		{
			ContentStream_gm s = new ContentStream_gm(data, dct);
			// DCT data is already compressed and is written without Flate.
			if (!dct && doc_gm.Compress)
				s.Compress_gm();
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			doc_gm.SetXRefByteOffset_gm(n, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", n));
			bs.Write13_gm(string.Format("<</Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace {2} /BitsPerComponent 8{3}{4} /Length {5}>>",
				_width_pm, _height_pm, cs, dct ? " /Filter /DCTDecode" : s.Compressed ? " /Filter /FlateDecode" : "", extra,
				enc != null ? enc.GetCliperDataSize_gm((int)s.Size_gm) : s.Size_gm));
			s.WriteStream_gm(bs, n, enc);
			bs.Write13_gm("endobj");
		}
	}
}
