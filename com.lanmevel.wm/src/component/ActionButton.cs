/*
 * Draws a push button from three-part left, middle and right images, swapping to the focused image
 * set while it has focus, and centers its label in the large default font. Construction measures
 * the label and widens the button beyond its square base size when the text needs it. Pressing
 * FIRE runs the inherited selection handling, which forwards the action and its parameter to the
 * application's action handler. The key is then marked consumed before it goes to the base.
 */
namespace com.lanmevel.wm.component
{

	using PRIVOLIXGraphics = com.lanmevel.wm.toolkit.ui.PRIVOLIXGraphics;
	using PRIVOLIXFont = com.lanmevel.wm.toolkit.ui.PRIVOLIXFont;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;
	using PNGImage = com.lanmevel.wm.toolkit.ui.PNGImage;
	using KeyConstants = com.lanmevel.wm.toolkit.ui.KeyConstants;
	using App = com.lanmevel.wm.lorvirex.App;

	public class ActionButton : ActionItem
	{
		public static readonly PNGImage imageLeft = PRIVOLIXApplication.loadIImage("/images/button_l_off.png");
		public static readonly PNGImage imageMiddle = PRIVOLIXApplication.loadIImage("/images/button_center_off.png");
		public static readonly PNGImage imageRight = PRIVOLIXApplication.loadIImage("/images/button_r_off.png");
		public static readonly PNGImage imageLeftFocused = PRIVOLIXApplication.loadIImage("/images/button_l_on.png");
		public static readonly PNGImage imageMiddleFocused = PRIVOLIXApplication.loadIImage("/images/button_center_on.png");
		public static readonly PNGImage imageRightFocused = PRIVOLIXApplication.loadIImage("/images/button_r_on.png");

		public static readonly int HEIGHT = imageMiddle.getHeight();
		public static readonly int LEFT_WIDTH = imageLeft.getWidth();
		public static readonly int MIDDLE_WIDTH = imageMiddle.getWidth();
		public static readonly int RIGHT_WIDTH = imageRight.getWidth();

		private string text;
		private int textWidth;

		public ActionButton(string text) : this(App.ACTION_NONE, null, text)
		{
		}

		public ActionButton(int action) : this(action, null, App.getString(action))
		{
		}

		public ActionButton(int action, object parameter) : this(action, parameter, App.getString(action))
		{
		}

		/// <summary>
		/// The base size is HEIGHT by HEIGHT, so the button starts square. The label width plus 16
		/// pixels of padding replaces the width only when it is larger: a 70-wide label gives
		/// minWidth 86, so a 30-high button becomes 86 wide.
		/// </summary>
		public ActionButton(int action, object parameter, string text) : base(HEIGHT, HEIGHT, action, parameter)
		{
			this.text = text;
			textWidth = App.fontDefaultBig.stringWidth(text);
			int minWidth = textWidth + 16;
			if (minWidth > width)
			{
				setWidth(minWidth);
			}
		}

		public override int onKeyPressed(int keyCode)
		{
			switch (keyCode)
			{
				case KeyConstants.VK_FIRE:
					onKeySelectPressed();
					// Replacing FIRE with CONSUMED means the base receives CONSUMED instead of the
					// FIRE key that was just handled.
					keyCode = KeyConstants.CONSUMED;
					break;
			}

			return base.onKeyPressed(keyCode);
		}

		public override void onPaint(PRIVOLIXGraphics g)
		{
			if (isFocused())
			{
				// The middle image is drawn first as a region as wide as the button minus both
				// caps, starting at LEFT_WIDTH. The caps are then drawn at the ends, and the right
				// cap is anchored by its right edge at width.
				g.drawRegion(imageMiddleFocused, 0, 0, width - LEFT_WIDTH - RIGHT_WIDTH, HEIGHT, PRIVOLIXGraphics.TRANS_NONE, LEFT_WIDTH, 0, LEFT | TOP);
				g.drawImage(imageLeftFocused, 0, 0, LEFT | TOP);
				g.drawImage(imageRightFocused, width, 0, RIGHT | TOP);
			}
			else
			{
				g.drawRegion(imageMiddle, 0, 0, width - LEFT_WIDTH - RIGHT_WIDTH, HEIGHT, PRIVOLIXGraphics.TRANS_NONE, LEFT_WIDTH, 0, LEFT | TOP);
				g.drawImage(imageLeft, 0, 0, LEFT | TOP);
				g.drawImage(imageRight, width, 0, RIGHT | TOP);
			}
			g.setFont(App.fontDefaultBig);
			g.setColor(App.WHITE);
			// Shifting width and height right by one halves them, so the label's center sits at
			// the button's center.
			g.drawString(text, width >> 1, height >> 1, HCENTER | VCENTER);
		}
	}
}
