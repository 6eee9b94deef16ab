/*
 * A fixed 60x32 picture that plays a three-frame loading animation while it has no image, then
 * draws the image centered inside two-tone outlines. onNextFrame advances the frame counter and
 * sets validity to whether an image exists. While the image is null the item stays invalid, so
 * onPaint keeps drawing the next animation frame.
 */
namespace com.lanmevel.wm.component
{

	using Picture = com.lanmevel.wm.toolkit.ui.Picture;
	using Component = com.lanmevel.wm.toolkit.ui.Component;

	using PNGImage = com.lanmevel.wm.toolkit.ui.PNGImage;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;
	using PRIVOLIXGraphics = com.lanmevel.wm.toolkit.ui.PRIVOLIXGraphics;

	public class ContentIcon : Picture
	{

		public static readonly int WIDTH = 60;
		public static readonly int HEIGHT = 32;
		public static readonly PNGImage[][] images = new PNGImage[][]{new PNGImage[]{PRIVOLIXApplication.loadIImage("/images/ani_blue_01.png"), PRIVOLIXApplication.loadIImage("/images/ani_blue_02.png"), PRIVOLIXApplication.loadIImage("/images/ani_blue_03.png")}, new PNGImage[]{PRIVOLIXApplication.loadIImage("/images/ani_white_01.png"), PRIVOLIXApplication.loadIImage("/images/ani_white_02.png"), PRIVOLIXApplication.loadIImage("/images/ani_white_03.png")}};
		public static readonly int IMAGE_WIDTH = images[0][0].getWidth();

		private int colorIndex;
		private int frameCounter;

		public ContentIcon(bool bgIsBlue) : base(WIDTH, HEIGHT)
		{
			// colorIndex picks the row of images: 1, the white frames, on a blue background, and
			// 0, the blue frames, otherwise.
			colorIndex = bgIsBlue ? 1 : 0;
		}

		public override void onPaint(PRIVOLIXGraphics g)
		{
			if (image == null)
			{
				if (!valid)
				{
					// frameCounter % 3 cycles through frames 0, 1 and 2; for example, a counter of
					// 7 shows frame index 1.
					g.drawImage(images[colorIndex][frameCounter % 3], width >> 1, height >> 1, Component.VCENTER | Component.HCENTER);
				}
			}
			else
			{
				int imageWidth = System.Math.Min(width, image.getWidth());
				int imageHeight = System.Math.Min(height, image.getHeight());
				// The shift binds looser than the subtraction, so this is (width - imageWidth) >>
				// 1. A 40-wide image in the 60-wide icon gives x 10, and Math.Max keeps the value
				// at 0 or more.
				int imageX = System.Math.Max(0, width - imageWidth >> 1);
				int imageY = System.Math.Max(0, height - imageHeight >> 1);

				g.setColor(unchecked((int) 0xFFC0C0C0));
				// The two outlines, offset by 2 and 1 pixels in light and dark gray, are drawn
				// before the image, so the image covers whatever part of them it overlaps.
				g.drawRect(imageX + 2, imageY + 2, imageWidth - 1, imageHeight - 1);
				g.setColor(unchecked((int) 0xFF808080));
				g.drawRect(imageX + 1, imageY + 1, imageWidth - 1, imageHeight - 1);

				// The current clip is saved and then narrowed to the component bounds while the
				// image is drawn. It is restored before the top outline is drawn.
				int clipX = g.getClipX();
				int clipY = g.getClipY();
				int clipWidth = g.getClipWidth();
				int clipHeight = g.getClipHeight();
				g.clipRect(0, 0, width, height);

				g.drawImage(image, imageX + (imageWidth >> 1), imageY + (imageHeight >> 1), Component.VCENTER | Component.HCENTER);

				g.setClip(clipX, clipY, clipWidth, clipHeight);
				g.setColor(unchecked((int) 0xFFC0C0C0));
				g.drawRect(imageX, imageY, imageWidth - 1, imageHeight - 1);
			}
		}

		public override void onNextFrame()
		{
			base.onNextFrame();
			frameCounter++;
			setValid(image != null);
		}
	}

}
