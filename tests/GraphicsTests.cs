/*
 * Draws into a PRIVOLIXGraphics off-screen bitmap and reads single pixels back through getImage.
 * The tests check how drawRGB steps through rows, follows translate and clip and blends with
 * alpha, that drawArc paints only its sweep, and that drawing a region of a PNGImage does not
 * change how the whole image is drawn afterwards. The buffer starts white, as the untouched pixels
 * show.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using com.lanmevel.wm.toolkit.ui;
using Xunit;

/// <summary>
/// PRIVOLIXGraphics drawing into its off-screen buffer, as the canvas paints with it.
/// </summary>
public class GraphicsTests
{
	private static Color pixel(PRIVOLIXGraphics g, int x, int y)
	{
		return ((Bitmap)g.getImage()).GetPixel(x, y);
	}

	[Fact]
	public void DrawRgbReadsRowsByScanlengthFollowsTranslateAndClipAndBlendsOnlyWithAlpha()
	{
		PRIVOLIXGraphics g = new PRIVOLIXGraphics(20, 20);
		g.translate(5, 5);
		// Two rows of two pixels out of rows four wide; the red one has alpha 0.
		g.drawRGB(new uint[] { 0x00FF0000, 0xFF00FF00, 0, 0, 0xFF0000FF, 0xFF000000, 0, 0 }, 0, 4, 0, 0, 2, 2, false);
		// The corner is never drawn and keeps the buffer's white. The translate by (5, 5) moves
		// the array's first pixel to (5, 5).
		Assert.Equal(Color.FromArgb(255, 255, 255, 255), pixel(g, 0, 0));
		// With the last argument false, the red pixel's alpha of 0 is ignored and it is drawn
		// opaque.
		Assert.Equal(Color.FromArgb(255, 255, 0, 0), pixel(g, 5, 5));
		Assert.Equal(Color.FromArgb(255, 0, 255, 0), pixel(g, 6, 5));
		Assert.Equal(Color.FromArgb(255, 0, 0, 255), pixel(g, 5, 6));
		g.setClip(0, 0, 1, 1);
		// The clip is in translated coordinates, so only (5, 5) is hit. Blue at alpha 0x80 over
		// red gives 127, 0, 128, and (6, 5) stays green.
		g.drawRGB(new uint[] { 0x800000FF, 0x800000FF }, 0, 2, 0, 0, 2, 1, true);
		Assert.Equal(Color.FromArgb(255, 127, 0, 128), pixel(g, 5, 5));
		Assert.Equal(Color.FromArgb(255, 0, 255, 0), pixel(g, 6, 5));
	}

	[Fact]
	public void AnArcDrawsOnlyItsSweep()
	{
		PRIVOLIXGraphics g = new PRIVOLIXGraphics(41, 41);
		// The sweep from 0 to 90 degrees reaches the top point (20, 0) but neither the bottom
		// point (20, 40) nor the left point (0, 20).
		g.drawArc(0, 0, 40, 40, 0, 90);
		Assert.Equal(Color.FromArgb(255, 0, 0, 0), pixel(g, 20, 0));
		Assert.Equal(Color.FromArgb(255, 255, 255, 255), pixel(g, 20, 40));
		Assert.Equal(Color.FromArgb(255, 255, 255, 255), pixel(g, 0, 20));
	}

	[Fact]
	public void AWholeImageDrawnAfterARegionOfItShowsTheWholeImage()
	{
		string file = Path.GetTempFileName();
		using (Bitmap b = new Bitmap(100, 10))
		{
			using (Graphics bg = Graphics.FromImage(b))
			{
				bg.Clear(Color.Blue);
				bg.FillRectangle(Brushes.Red, 0, 0, 25, 10);
			}
			b.Save(file, ImageFormat.Png);
		}
		PNGImage image = new PNGImage(file);
		PRIVOLIXGraphics g = new PRIVOLIXGraphics(100, 40);
		// The blue right half is drawn first, at the top. The whole image below must still start
		// red and end blue, showing that the region draw left the image intact.
		g.drawRegion(image, 50, 0, 50, 10, PRIVOLIXGraphics.TRANS_NONE, 0, 0, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
		g.drawImage(image, 0, 20, PRIVOLIXGraphics.TOP | PRIVOLIXGraphics.LEFT);
		Assert.Equal(Color.FromArgb(255, 0, 0, 255), pixel(g, 5, 5));
		Assert.Equal(Color.FromArgb(255, 255, 0, 0), pixel(g, 5, 25));
		Assert.Equal(Color.FromArgb(255, 0, 0, 255), pixel(g, 95, 25));
		File.Delete(file);
	}
}
