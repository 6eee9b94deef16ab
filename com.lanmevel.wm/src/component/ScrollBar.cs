/*
 * A vertical slider drawn as a gray track with a dark border. A thumb cut from the scroller image
 * is added only when the visible share is below 100. sliderPosition and sliderWidth are treated as
 * percentages of the height.
 */
namespace com.lanmevel.wm.component
{
	using Component = com.lanmevel.wm.toolkit.ui.Component;
	using Slider = com.lanmevel.wm.toolkit.ui.Slider;
	using PRIVOLIXGraphics = com.lanmevel.wm.toolkit.ui.PRIVOLIXGraphics;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;
	using PNGImage = com.lanmevel.wm.toolkit.ui.PNGImage;

	public class ScrollBar : Slider
	{
		public static readonly PNGImage imageScroller = PRIVOLIXApplication.loadIImage("/images/scroller.png");
		private static readonly int IMAGE_WIDTH = imageScroller.getWidth();
		public static readonly int WIDTH = IMAGE_WIDTH + 1;

		public ScrollBar() : base(VERTICAL, WIDTH)
		{
		}

		public override void onPaint(PRIVOLIXGraphics g)
		{
			g.setColor(0x9A9C9B);
			g.fillRect(0, 0, width, height);
			g.setColor(0x424242);
			g.drawRect(0, 0, width, height - 1);

			if (sliderWidth < 100)
			{
				// With height 200, position 25 and width 40, the thumb starts at y 50 and is 80
				// high. Math.Max keeps the thumb at least 2 pixels tall.
				int y = height * sliderPosition / 100;
				int h = System.Math.Max(2, height * sliderWidth / 100);
				g.drawRegion(imageScroller, 0, 0, IMAGE_WIDTH, h, PRIVOLIXGraphics.TRANS_NONE, 0, y, Component.TOP | Component.LEFT);
				g.setColor(0x424242);
				g.drawRect(0, y, width, h);
			}
		}
	}
}
