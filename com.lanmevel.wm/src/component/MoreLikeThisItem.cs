/*
 * A list row that either triggers its action by its label or, for BUTTON_RATE, lets the user pick
 * 0 to 5 stars. starNumber starts from the content's avgRating, and LEFT/RIGHT keys or taps change
 * it. Losing focus resets it to the stored avgRating. FIRE with a nonzero rating writes the value
 * back into the content object, relabels the row and disables it. Pointer releases act only when
 * the press came while the row was already focused.
 */
namespace com.lanmevel.wm.component
{

	using org.json.me;

	using PNGImage = com.lanmevel.wm.toolkit.ui.PNGImage;
	using KeyConstants = com.lanmevel.wm.toolkit.ui.KeyConstants;
	using Component = com.lanmevel.wm.toolkit.ui.Component;
	using PRIVOLIXFont = com.lanmevel.wm.toolkit.ui.PRIVOLIXFont;
	using PRIVOLIXGraphics = com.lanmevel.wm.toolkit.ui.PRIVOLIXGraphics;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;

	using App = com.lanmevel.wm.lorvirex.App;

	/// <summary>
	/// List row that shows a text label and, for BUTTON_RATE, a five-star rating the user can set by
	/// keys or touch.
	/// </summary>
	public class MoreLikeThisItem : ActionItem
	{

		public static readonly PNGImage arrowLeft = PRIVOLIXApplication.loadIImage("/images/overlay_l_arrow.png");
		public static readonly PNGImage arrowRight = PRIVOLIXApplication.loadIImage("/images/overlay_r_arrow.png");
		public static readonly PNGImage imageStarOff = PRIVOLIXApplication.loadIImage("/images/overlay_star_off.png");
		public static readonly PNGImage imageStarOn = PRIVOLIXApplication.loadIImage("/images/overlay_star_on.png");

		/// <summary>
		/// STAR_OFFSET is the room for one arrow plus a gap. RATING_WIDTH is the whole rating area
		/// at the right edge: left arrow room, five stars, right arrow room and the right view
		/// margin. With a 10-wide arrow, a big screen (gap 9), 12-wide stars and a margin of 5, it
		/// is 19 + 60 + 19 + 5 = 103.
		/// </summary>
		public static readonly int STAR_OFFSET = arrowLeft.getWidth() + (App.IS_BIG_SCREEN ? 9 : 6);
		public static readonly int STAR_WIDTH = imageStarOff.getWidth();
		public static readonly int RATING_WIDTH = STAR_OFFSET + STAR_WIDTH * 5 + STAR_OFFSET + App.VIEW_MARGIN_RIGHT;

		public static readonly PNGImage imageFocus = PRIVOLIXApplication.loadIImage("/images/focus_box.png");
		public static readonly int HEIGHT = imageFocus.getHeight() + 3;
		public static readonly int COLOR_SEPARATOR = unchecked((int) 0xFF525252);

		private string text;
		private int starNumber;
		private bool focusedWhenPressed;

		public MoreLikeThisItem(int width, int action, JSONObject content) : base(width, HEIGHT, action, content)
		{
			// BUTTON_RATE is the rating row; any other action shows only its string, and starNumber
			// -1 keeps every star off.
			if (action == App.BUTTON_RATE)
			{
				updateRate(content);
			}
			else
			{
				starNumber = -1;
				text = App.getString(action);
			}
		}

		/// <summary>
		/// A negative avgRating is clamped to 0. Once any votes exist the row is disabled and shows
		/// the vote count instead of the prompt: BUTTON_VOTE for one vote, BUTTON_VOTES otherwise.
		/// </summary>
		public virtual void updateRate(JSONObject content)
		{
			starNumber = content.optInt("avgRating");
			if (starNumber < 0)
			{
				starNumber = 0;
			}
			int totalVotes = content.optInt("totalVotes");
			if (totalVotes > 0)
			{
				setEnabled(false);
				text = totalVotes + " " + (totalVotes == 1 ? App.getString(App.BUTTON_VOTE) : App.getString(App.BUTTON_VOTES));
			}
			else
			{
				text = App.getString(action);
			}
		}

		public override void setFocused(bool focused)
		{
			base.setFocused(focused);
			// Leaving the row without confirming drops any stars chosen by keys or taps and shows
			// the stored rating again.
			if (action == App.BUTTON_RATE && !focused)
			{
				starNumber = ((JSONObject) actionData).optInt("avgRating");
				if (starNumber < 0)
				{
					starNumber = 0;
				}
			}
		}

		public override int onKeyPressed(int keyCode)
		{
			if (action == App.BUTTON_RATE)
			{
				// FIRE with zero stars is consumed and does nothing. With stars, the row shows the
				// BUTTON_RATING label, is disabled and stores the value under avgRating in the
				// content. In that case the key is left unchanged for the base, and a
				// JSONException from put is ignored.
				if (keyCode == KeyConstants.VK_FIRE)
				{
					if (starNumber == 0)
					{
						keyCode = KeyConstants.CONSUMED;
					}
					else
					{
						text = App.getString(App.BUTTON_RATING);
						setValid(false);
						setEnabled(false);
						try
						{
							((JSONObject) actionData).put("avgRating", starNumber);
						}
						catch (JSONException)
						{
						}
					}
				}
				else if (keyCode == KeyConstants.VK_RIGHT)
				{
					// The rating is clamped to 0 through 5 in both directions.
					starNumber = System.Math.Min(5, starNumber + 1);
					setValid(false);
				}
				else if (keyCode == KeyConstants.VK_LEFT)
				{
					starNumber = System.Math.Max(0, starNumber - 1);
					setValid(false);
				}
			}
			return base.onKeyPressed(keyCode);
		}

		public override void onPaint(PRIVOLIXGraphics g)
		{
			if (isFocused())
			{
				g.setColor(App.LIGHT_BLUE);
				g.fillRect(0, 0, width, height - 1);
				g.drawImage(imageFocus, 1, height >> 1, Component.VCENTER | Component.LEFT);
			}

			g.setColor(COLOR_SEPARATOR);
			g.drawLine(0, height - 1, width - 1, height - 1);

			g.setColor(App.WHITE);
			g.setFont(App.fontDefaultBig);
			g.drawString(text, App.VIEW_MARGIN_LEFT, height >> 1, Component.VCENTER | Component.LEFT);

			if (action == App.BUTTON_RATE)
			{

				// x is the left edge of the first star. Stars with an index below starNumber are
				// lit, so 3 lights the first three, and 0 or -1 lights none.
				int x = width - RATING_WIDTH + STAR_OFFSET;
				for (int i = 0;i < 5;i++)
				{
					g.drawImage(i < starNumber ? imageStarOn : imageStarOff, x + (i * STAR_WIDTH), (height >> 1) - 1, Component.VCENTER | Component.LEFT);
				}

				// The arrows appear only while the rating can still change and the row has focus.
				if (isEnabled() && isFocused())
				{
					g.drawImage(arrowLeft, width - RATING_WIDTH, height >> 1, Component.VCENTER | Component.LEFT);
					g.drawImage(arrowRight, width - App.VIEW_MARGIN_RIGHT, height >> 1, Component.VCENTER | Component.RIGHT);
				}
			}
		}

		public override bool onPointerPressed(int px, int py)
		{
			if (isFocused())
			{
				focusedWhenPressed = true;
			}
			return base.onPointerPressed(px, py);
		}

		public override bool onPointerReleased(int px, int py)
		{
			// A release that follows a press on an unfocused row returns true with no other
			// handling, so the first tap only focuses the row.
			if (!focusedWhenPressed)
			{
				return true;
			}
			focusedWhenPressed = false;
			if (action == App.BUTTON_RATE)
			{
				// Taps in the rating area, which has 6 pixels of slack to its left, go to one of
				// three zones: the left arrow zone steps down, the right arrow zone steps up, and
				// the zone between sets the stars directly. With width 240, RATING_WIDTH 103,
				// STAR_OFFSET 19 and STAR_WIDTH 12, the stars start at 156, and a tap at 170 gives
				// (170 - 156) / 12 + 1 = 2 stars.
				if (px > width - RATING_WIDTH - 6)
				{
					if (px < width - RATING_WIDTH + STAR_OFFSET)
					{
						onKeyPressed(KeyConstants.VK_LEFT);
					}
					else if (px < width - STAR_OFFSET - App.VIEW_MARGIN_RIGHT)
					{
						starNumber = (px - (width - RATING_WIDTH + STAR_OFFSET)) / STAR_WIDTH + 1;
						setValid(false);
					}
					else
					{
						onKeyPressed(KeyConstants.VK_RIGHT);
					}
					return true;
				}
			}
			if (focusedWhenPressed)
			{
				focusedWhenPressed = false;
			}
			return base.onPointerReleased(px, py);
		}
	}

}
