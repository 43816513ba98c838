using System.Drawing.Imaging;

namespace DataReports
{
	/// <summary>
	/// An image already fed into the Word main part under relationship id Id; the size is in
	/// pixels, so the size in points is Width * 72 / DpiX.
	/// </summary>
	internal class ImagePart_zm
	{
		internal ImagePart_zm(string id, int width, int height, float dpiX, float dpiY, ImageFormat format)
		{
			Id = id;
			Width = width;
			Height = height;
			// A bitmap made in memory has no resolution under Mono: take 96 dpi, as on a screen.
			DpiX = dpiX > 0 ? dpiX : 96f;
			DpiY = dpiY > 0 ? dpiY : 96f;
			ImageFormat = format;
		}

		internal string Id { get; private set; }
		internal int Width { get; private set; }
		internal int Height { get; private set; }
		internal float DpiX { get; private set; }
		internal float DpiY { get; private set; }
		internal ImageFormat ImageFormat { get; private set; }
	}
}
