/*
 * Turns the current EMF+ record into a System.Drawing image and wraps it in an EmfPlusImage_gm
 * under the given object id. Read_gm first skips a version word and then reads the image type.
 * Type 2 treats a length-prefixed block as a file that Image.FromStream decodes. Type 1 reads a
 * bitmap header and then either a compressed file that fills the rest of the record, or raw pixels
 * with an optional palette. Any other type, and any exception while reading or building the image,
 * gives null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DataReports.PDFExport.Emf
{
	/// <summary>An EMF+ Image object: a bitmap (raw pixels or a compressed file) or a metafile.</summary>
	internal class EmfPlusImage_gm : EmfPlusObject_gm
	{
		internal Image image_gm;

		internal EmfPlusImage_gm(byte objId_pm, Image image) : base(objId_pm)
		{
			image_gm = image;
		}

		internal override EmfPlusObjectType_gm ObjectType_gm => EmfPlusObjectType_gm.Image_gm;

		/// <summary>Reads the object at the current position; null when it cannot be decoded.</summary>
		internal static EmfPlusImage_gm Read_gm(byte objID, ref EmfPlusGraphics_gm emfplusGraphics_pm)
		{
			MetaInputBuffer_gm input = emfplusGraphics_pm.metaInput_gm;
			try
			{
				// Skips the version word that comes before the image type.
				input.ReadUInt32_gm();
				uint type = input.ReadUInt32_gm();
				if (type == 2)
				{
					// Skips one word, then reads the byte count of the data that Image.FromStream
					// decodes.
					input.ReadUInt32_gm();
					int size = input.ReadInt32_gm();
					return new EmfPlusImage_gm(objID, Image.FromStream(new MemoryStream(input.ReadBytes_gm(size))));
				}
				if (type != 1)
					return null;
				// Bitmap header: pixel width and height, then the source stride, which is the
				// number of bytes per row in the record.
				int w = input.ReadInt32_gm(), h = input.ReadInt32_gm(), stride = input.ReadInt32_gm();
				PixelFormat format = (PixelFormat)input.ReadInt32_gm();
				// A bitmap type of 1 means the remaining bytes are a complete compressed image
				// file, so the raw pixel path is bypassed.
				if (input.ReadUInt32_gm() == 1)
					return new EmfPlusImage_gm(objID, Image.FromStream(new MemoryStream(input.ReadBytes_gm(input.Remaining_gm))));
				Color[] palette = null;
				// In System.Drawing the 0x00010000 bit of a PixelFormat marks an indexed format,
				// so only those formats carry a palette ahead of the pixels.
				if (((int)format & 0x00010000) != 0)
				{
					// Skips the palette flags word, then reads the entry count and that many ARGB
					// colours.
					input.ReadUInt32_gm();
					palette = new Color[input.ReadInt32_gm()];
					for (int i = 0; i < palette.Length; i++) palette[i] = input.readEmfPlusARGBColor();
				}
				Bitmap bmp = new Bitmap(w, h, format);
				if (palette != null)
				{
					ColorPalette p = bmp.Palette;
					// Copies only as many entries as the new bitmap's own palette has room for, so
					// a longer palette in the record is cut short.
					for (int i = 0; i < palette.Length && i < p.Entries.Length; i++) p.Entries[i] = palette[i];
					bmp.Palette = p;
				}
				BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, format);
				byte[] pixels = input.ReadBytes_gm(stride * h);
				for (int y = 0; y < h; y++)
					Marshal.Copy(pixels, y * stride, bd.Scan0 + y * bd.Stride, Math.Min(stride, bd.Stride));
				bmp.UnlockBits(bd);
				return new EmfPlusImage_gm(objID, bmp);
			}
			catch
			{
				return null;
			}
		}
	}
}
