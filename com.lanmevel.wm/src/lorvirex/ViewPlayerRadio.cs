 /*
  * Builds the radio player screen: a title bar, content info for the item to play, a list of the
  * category's channels sized to the space left, a navigation bar and a bottom menu bar. The list
  * holds one ContentListItem per channel and starts scrolled to and focused on the item being
  * played. Up, Down and Fire go to the list and mark it invalid, onNextFrame marks it valid again,
  * and other keys go to the base player view.
  */
 using System;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
	/// <summary>
	/// A view contains a radio player, a list of channels and buttons to run different actions to the player
	/// </summary>
	public class ViewPlayerRadio : ViewPlayer
	{
		private ContentInfo contentInfo;
		private int listHeight;

		public ViewPlayerRadio(JSONObject contentToPlay, JSONObject parentCategory) : 
			base(contentToPlay, parentCategory, false)
		{
			isLive = true;
			contentToPlay.remove("savedMediaTime");
			titleBar = new TitleBar(App.getString(App.MENU_MAIN_RADIO), width);
			
			contentInfo = new ContentInfo(width, contentToPlay, true);
			contentInfo.setY(TitleBar.HEIGHT);
			// The list gets whatever height the title bar, info panel, navigation bar and menu bar
			// leave.
			listHeight = App.VIEW_HEIGHT-TitleBar.HEIGHT-contentInfo.getHeight()-NavigateBar.HEIGHT-MenuBar.HEIGHT;
			ssvContents = new ShadowScrollView(width, listHeight, Component.TOP);
			// One scroll step equals one row.
			ssvContents.setScrollStepY(ContentListItem.HEIGHT);
			ssvContents.setY(height-listHeight);
			
			JSONArray ja = viewData.optJSONArray("contents");
			if(ja!=null){
				int itemWidth = ssvContents.getContentWidth();
				ShadowView container = new ShadowView(itemWidth);
				// The container keeps the whole array; ContentListItem reads it as the play queue
				// when a row is fired.
				container.setContentArray(ja);
				int selectedIndex = 0;
				for (int i=0;i<ja.Length;i++) {
					try {
						JSONObject item = ja.getJSONObject(i);
						if(item!=null){
							container.addSubview(new ContentListItem(item, itemWidth));
							// Reference comparison: only the same object instance matches, and
							// without a match the first row is selected.
							if(item==this.contentToPlay){
								selectedIndex = i;
							}
						}
					} catch (JSONException) {
						// Entries that fail to parse are skipped.
						continue;
					}
				}
				
				ssvContents.addSubview(container);
				// Scrolls so the selected row is at the top, e.g. index 3 with 30-pixel rows gives
				// y = 90.
				ssvContents.scrollTo(0, selectedIndex*ContentListItem.HEIGHT);
				ssvContents.setFocusTo(container.getSubview(selectedIndex));
			}
			
			navigateBar = new NavigateBar(width, App.SECTION_RADIO);
			// The Faves soft key appears once signed in.
			menuBar = new MenuBar(width, App.BUTTON_BACK, App.getState() >= App.STATE_LOGIN_SUCCESS ? App.BUTTON_FAVES : App.ACTION_NONE);

			setLayout(new SimpleLayout());
			addSubview(titleBar);
			addSubview(contentInfo);
			App.mediaPlayer.setVisible(false);
			addSubview(ssvContents);
			addSubview(navigateBar);
			addSubview(menuBar, Component.BOTTOM);
		}

		public override int onKeyPressed(int keyCode) {
			switch(keyCode){
			case KeyConstants.VK_UP:
			case KeyConstants.VK_DOWN:
			case KeyConstants.VK_FIRE:
				ssvContents.onKeyPressed(keyCode);
				ssvContents.setValid(false);
				break;
			default:
				base.onKeyPressed(keyCode);
				break;
			}
			// Every key is reported as consumed, whichever branch handled it.
			return KeyConstants.CONSUMED;
		}

		public override void onNextFrame()
		{
			ssvContents.setValid(true);
			base.onNextFrame ();
		}
	}
}
