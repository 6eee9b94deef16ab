 /*
  * Builds one fixed-height row of a content list from a JSON item: a scrolling label with the
  * item's name, an optional category icon on the left, and on the right a now-playing icon or, if
  * not playing, a lock icon. The constructor lays out the label once. update re-reads the playing
  * and lock state and, only when one of them changed, resizes the label and marks the row invalid.
  * Fire, from the key or from a tap on a row that was already focused, either stops playback of
  * this item or opens it with its sibling items as the play queue.
  */
 using System;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using com.lanmevel.wm.lorvirex;

namespace com.lanmevel.wm.component
{
	/// <summary>
	/// List item for content
	/// </summary>
	public class ContentListItem : View
	{
		public static readonly PNGImage imageFocus				= PRIVOLIXApplication.loadIImage("/images/focus_box.png");
		public static readonly PNGImage imageCategoryOff		= PRIVOLIXApplication.loadIImage("/images/category_icon_off.png");
		public static readonly PNGImage imageCategoryOn			= PRIVOLIXApplication.loadIImage("/images/category_icon_on.png");
		public static readonly PNGImage imageNowPlayingOff		= PRIVOLIXApplication.loadIImage("/images/nowplaying_icon_off.png");
		public static readonly PNGImage imageNowPlayingOn		= PRIVOLIXApplication.loadIImage("/images/nowplaying_icon_on.png");
		public static readonly PNGImage imageLockOff			= PRIVOLIXApplication.loadIImage("/images/lock_off.png");
		public static readonly PNGImage imageLockOn				= PRIVOLIXApplication.loadIImage("/images/lock_on.png");

		/// <summary>
		/// Row height is the focus image plus 3 pixels; onPaint uses the last pixel row for the
		/// separator line.
		/// </summary>
		public static readonly int HEIGHT				= imageFocus.getHeight()+3;
		public static readonly int ICON_WIDTH			= imageNowPlayingOff.getWidth();
		public static readonly int COLOR_SEPARATOR_1	= unchecked((int)0xFFCBCBCB);
		public static readonly int COLOR_SEPARATOR_2	= unchecked((int)0xFF525252);

		/// <summary>
		/// Static, so every constructor overwrites it from its own width; onPaint of every row uses
		/// the value written last.
		/// </summary>
		private static int ICON_HCENTER;
		private int TEXT_LEFT;
		private int TEXT_TOP;

		private RotateLabel rlText;
		private bool autoScroll;
		private bool nowPlaying;
		private bool hasLock;
		private bool isCategory;
		/// <summary>
		/// Cached by update and read by onPaint to pick the focus and separator colours; it stays
		/// false until update first runs.
		/// </summary>
		private bool isBlackBackground;
		private JSONObject actionData;

		public ContentListItem(JSONObject actionData, int width) : base(width, ContentListItem.HEIGHT)
		{
			this.actionData = actionData;
			// Centre of the right icon column, e.g. width 240, right margin 4 and icon width 16
			// give 240-4-8 = 228.
			ContentListItem.ICON_HCENTER = width-App.VIEW_MARGIN_RIGHT-(ContentListItem.ICON_WIDTH>>1);
			String name = actionData.optString("name");
			isCategory = actionData.optBoolean("isCategory");
			nowPlaying = App.isNowPlaying(actionData);
			// The row counts as locked when the feature-access lookup returns null.
			hasLock = (App.getFeaturCodeAccessable(actionData)==null);

			// One icon width is reserved if either icon can show, since onPaint draws at most one
			// of them.
			int textWidth = this.width-App.VIEW_MARGIN_LEFT-App.VIEW_MARGIN_RIGHT-(nowPlaying||hasLock?ContentListItem.ICON_WIDTH:0);
			TEXT_LEFT = App.VIEW_MARGIN_LEFT;
			TEXT_TOP = (this.height-App.fontDefaultNormal.getHeight())>>1;
			// The category icon plus a 2-pixel gap moves the label right and shrinks it by the
			// same amount.
			if(isCategory){
				textWidth -= ContentListItem.imageCategoryOn.getWidth()+2;
				TEXT_LEFT += ContentListItem.imageCategoryOn.getWidth()+2;
			}
			rlText = new RotateLabel(name, App.fontDefaultNormal, TEXT_LEFT, TEXT_TOP, textWidth);
			this.addSubview(rlText);
			autoScroll = true;
			// Sets the label's initial colour and stops its scrolling; it needs rlText, so it must
			// follow its creation.
			this.setFocused(false);
		}

		public override void update(){
			isBlackBackground = (getBgColor()==App.BLACK);

			// Text is black only when the row is unfocused on a non-black background, otherwise
			// white.
			rlText.setFgColor(!isFocused()&&getBgColor()!=App.BLACK?App.BLACK:App.WHITE);

			bool newNowPlaying = App.isNowPlaying(actionData);
			bool newHasLock = (App.getFeaturCodeAccessable(actionData)==null);

			// The label is resized and the row invalidated only on a change, not on every update.
			if(nowPlaying!=newNowPlaying || hasLock!=newHasLock){
				nowPlaying = newNowPlaying;
				hasLock = newHasLock;
				// The category icon and its gap come off as in the constructor.
				int textWidth = width-App.VIEW_MARGIN_LEFT-App.VIEW_MARGIN_RIGHT-(nowPlaying||hasLock?ContentListItem.ICON_WIDTH:0)-(isCategory?ContentListItem.imageCategoryOn.getWidth()+2:0);
				rlText.setMaxWidth(textWidth);
				this.setValid(false);
			}
		}

		public bool isAutoScroll(){
			return autoScroll;
		}

		public void setAutoScroll(bool autoScroll){
			this.autoScroll = autoScroll;
		}

		public override void setFocused(bool focused){
			this.focused = focused;
			// The label scrolls only while the row is focused and auto-scroll is on.
			rlText.setFocused(autoScroll&focused);
			rlText.setFgColor(!isFocused()&&getBgColor()!=App.BLACK?App.BLACK:App.WHITE);
		}

		/// <summary>
		/// Returning this makes the whole row a single focus target, so the label never takes focus
		/// itself.
		/// </summary>
		public override Component getActiveLeafComponent(){
			return this;
		}

		public override Component getFirstFocusableLeaf(){
			return this;
		}
		public override Component getLastFocusableLeaf(){
			return this;
		}

		public JSONObject getActionData(){
			return actionData;
		}

		public override int onKeyPressed(int keyCode){
			if(keyCode==KeyConstants.VK_FIRE){
				// Fire on the playing item stops the player, goes back and clears the flag so the
				// icon disappears on redraw.
				if(nowPlaying){
					App.stopPlayer();
					App.goBack();
					nowPlaying = false;
					setValid(false);
				}else{
					JSONObject item = actionData;
					// Removes the key from the shared item object itself, not from a copy.
					item.remove("savedMediaTime");
					JSONArray ja = null;
					// The parent's content array becomes the play queue; without a ShadowView
					// parent or array, a one-item queue is used.
					if(parent!=null && parent is ShadowView){
						ja = ((ShadowView)parent).getContentArray();
					}
					if(ja==null){
						ja = new JSONArray();
						ja.put(item);
					}
					App.createCategoryToPlay(ja);
					App.actionHandler(App.ACTION_OPEN, item);
				}
				// Fire is turned into CONSUMED before the base handler sees it.
				keyCode = KeyConstants.CONSUMED;
			}
			return base.onKeyPressed(keyCode);
		}

		public override void onPaint(PRIVOLIXGraphics g){
			if(isFocused()){
				g.setColor(isBlackBackground?App.LIGHT_BLUE:App.DARK_BLUE);
				// Fill stops one pixel short so the separator line below stays visible.
				g.fillRect(0, 0, width, height-1);
				g.drawImage(ContentListItem.imageFocus, 2, height>>1, PRIVOLIXGraphics.LEFT|PRIVOLIXGraphics.VCENTER);
				if(isCategory){
					g.drawImage(ContentListItem.imageCategoryOn, App.VIEW_MARGIN_LEFT, (height>>1)-1, PRIVOLIXGraphics.LEFT|PRIVOLIXGraphics.VCENTER);
				}
			}else{
				if(isCategory){
					g.drawImage(ContentListItem.imageCategoryOff, App.VIEW_MARGIN_LEFT, (height>>1)-1, PRIVOLIXGraphics.LEFT|PRIVOLIXGraphics.VCENTER);
				}
			}
			g.setColor(isBlackBackground?ContentListItem.COLOR_SEPARATOR_2:ContentListItem.COLOR_SEPARATOR_1);
			g.drawLine(0,height-1, width-1, height-1);
			// Base painting comes after the background and before the right icon, so the icon is
			// drawn over it.
			base.onPaint(g);
			// The now-playing icon takes precedence; the lock icon shows only when not playing.
			if(nowPlaying){
				g.drawImage(isFocused()?ContentListItem.imageNowPlayingOn:ContentListItem.imageNowPlayingOff, ContentListItem.ICON_HCENTER, height>>1, PRIVOLIXGraphics.HCENTER|PRIVOLIXGraphics.VCENTER);
			}else if(hasLock){
				g.drawImage(isFocused()?ContentListItem.imageLockOn:ContentListItem.imageLockOff, ContentListItem.ICON_HCENTER, height>>1, PRIVOLIXGraphics.HCENTER|PRIVOLIXGraphics.VCENTER);
			}
		}

		public override void onNextFrame(){
			setValid(true);
			base.onNextFrame();
		}

		/// <summary>
		/// Tracks a tap that began on an already focused row; a tap on an unfocused row only
		/// focuses it.
		/// </summary>
		private bool focusedWhenPressed;
		private int pointerPressedY;
		public override bool onPointerPressed(int px, int py){
			if(isFocused()){
				focusedWhenPressed = true;
			}
			pointerPressedY = py;
			return base.onPointerPressed(px, py);
		}
		public override bool onPointerDragged(int px, int py){
			if(focusedWhenPressed){
				// Shift binds tighter than comparison, so the limit is half a row, e.g. 15 pixels
				// for a 30-pixel row; a longer drag cancels the tap.
				if(System.Math.Abs(py-pointerPressedY)<ContentListItem.HEIGHT>>1){
					return true;
				}
				focusedWhenPressed = false;
			}
			return false;
		}
		public override bool onPointerReleased(int px, int py){
			if(focusedWhenPressed){
				focusedWhenPressed = false;
				if(isFocused()){
					// Release acts as Fire only if the tap was not cancelled and the row is still
					// focused.
					onKeyPressed(KeyConstants.VK_FIRE);
				}
			}
			return true;
		}
	}
}
