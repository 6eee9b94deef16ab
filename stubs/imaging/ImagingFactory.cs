// Stand-in for the Windows CE imaging factory (the COM class behind IImagingFactory, IImage), which
// Mono can't activate. It decodes with System.Drawing and draws onto the device context it is given.
// Under Mono that device context is the GDI+ graphics itself, which does not hand its clip on to a
// Graphics made from it, so Draw reads the clip from it and applies it, as the device's DC would.
namespace com.lanmevel.wm.toolkit.ui
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Runtime.InteropServices;

	public class ImagingFactory : IImagingFactory
	{
		public uint CreateImageFromStream() { throw new NotSupportedException(); }

		public uint CreateImageFromFile(string filename, out IImage image)
		{
			image = new DecodedImage(new Bitmap(new MemoryStream(File.ReadAllBytes(filename))));
			return 0;
		}

		public uint CreateImageFromBuffer() { throw new NotSupportedException(); }

		public uint CreateNewBitmap() { throw new NotSupportedException(); }

		public uint CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormatID pixelFormat, InterpolationHint hints, out IBitmapImage bitmap)
		{
			throw new NotSupportedException();
		}
	}

	internal class DecodedImage : IImage
	{
		[DllImport("gdiplus")]
		private static extern int GdipReleaseDC(IntPtr graphics, IntPtr hdc);
		[DllImport("gdiplus")]
		private static extern int GdipGetDC(IntPtr graphics, out IntPtr hdc);
		[DllImport("gdiplus")]
		private static extern int GdipGetClipBoundsI(IntPtr graphics, out Rectangle rect);

		private Bitmap bitmap;
		private Size physical;

		internal DecodedImage(Bitmap bitmap)
		{
			this.bitmap = bitmap;
			// Physical size is in 0.01 mm, as the device reports it.
			this.physical = new Size((int)(bitmap.Width * 2540 / bitmap.HorizontalResolution), (int)(bitmap.Height * 2540 / bitmap.VerticalResolution));
		}

		public uint GetPhysicalDimension(out Size size)
		{
			size = physical;
			return 0;
		}

		public uint GetImageInfo(out ImageInfo info)
		{
			info = new ImageInfo();
			info.pixelFormat = PixelFormatID.PixelFormat32bppARGB;
			info.Width = (uint)bitmap.Width;
			info.Height = (uint)bitmap.Height;
			info.Xdpi = bitmap.HorizontalResolution;
			info.Ydpi = bitmap.VerticalResolution;
			return 0;
		}

		public uint SetImageFlags(uint flags) { throw new NotSupportedException(); }

		/// <summary>
		/// Both rectangles hold left, top, right and bottom; the source is in physical units.
		/// </summary>
		public uint Draw(IntPtr hdc, ref Rectangle dstRect, ref Rectangle srcRect)
		{
			Rectangle dst = Rectangle.FromLTRB(dstRect.X, dstRect.Y, dstRect.Width, dstRect.Height);
			Rectangle src = Rectangle.FromLTRB(srcRect.X * bitmap.Width / physical.Width, srcRect.Y * bitmap.Height / physical.Height,
				srcRect.Width * bitmap.Width / physical.Width, srcRect.Height * bitmap.Height / physical.Height);
			Rectangle clip;
			IntPtr dc;
			GdipReleaseDC(hdc, hdc);
			GdipGetClipBoundsI(hdc, out clip);
			GdipGetDC(hdc, out dc);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				g.SetClip(clip);
				g.DrawImage(bitmap, dst, src, GraphicsUnit.Pixel);
			}
			return 0;
		}

		public uint PushIntoSink() { throw new NotSupportedException(); }

		public uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage) { throw new NotSupportedException(); }
	}
}
