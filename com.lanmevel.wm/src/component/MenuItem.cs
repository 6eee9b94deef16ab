/*
 * Draws one fixed-height menu row that carries an action. A focused row gets a light blue fill
 * with the focus image at its left edge, and an unfocused row gets only a separator line along its
 * bottom. The label is drawn over either in white, vertically centred.
 */
using System;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.component
{
	public class MenuItem : ActionItem
	{
		public static readonly PNGImage imageFocus = PRIVOLIXApplication.loadIImage("/images/focus_box.png");
		/// <summary>
		/// Row height is the focus image height plus 2, so the centred focus image has one pixel
		/// free above and below.
		/// </summary>
		public static readonly int HEIGHT = imageFocus.getHeight() + 2;
		public static readonly int COLOR_SEPARATOR = -11382190;
		
		private String text;
		
		/// <summary>
		/// Without an explicit text, the label is App.getString(action).
		/// </summary>
		public MenuItem(int width, int action) : this(width, action, com.lanmevel.wm.lorvirex.App.getString(action))
		{
		}
		
		public MenuItem(int width, int action, String text) : base(width, HEIGHT, action)
		{
			this.text = text;
		}
		
		public override void onPaint(PRIVOLIXGraphics g)
		{
			if(isFocused())
			{
				g.setColor(com.lanmevel.wm.lorvirex.App.LIGHT_BLUE);
				g.fillRect(0, 0, width, height);
				g.drawImage(imageFocus, 1, height >> 1, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
			}
			else
			{
				g.setColor(COLOR_SEPARATOR);
				g.drawLine(0, height - 1, width - 1, height - 1);
			}
			g.setColor(com.lanmevel.wm.lorvirex.App.WHITE);
			g.setFont(com.lanmevel.wm.lorvirex.App.fontDefaultNormal);
			g.drawString(text, com.lanmevel.wm.lorvirex.App.VIEW_MARGIN_LEFT, height >> 1, PRIVOLIXGraphics.LEFT | PRIVOLIXGraphics.VCENTER);
		}
	}
}
