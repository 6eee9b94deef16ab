 /*
  * Draws a one-row search field: a framed text input on the left and a search button on the right.
  * The constructor computes BUTTON_X and BG_RIGHT from the bar width, and onPaint and the pointer
  * code both use them. Only the input is added as a subview; onPaint paints the button and the
  * input itself through translations. Fire starts a search when the keyword is long enough, and a
  * tap on the focused bar either sends Fire to the parent view or opens an on-screen keypad bound
  * to the input.
  */
 using System;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.lorvirex;

namespace com.lanmevel.wm.component
{
	public class SearchBar : View
	{
		public static readonly PNGImage imageFocus				= PRIVOLIXApplication.loadIImage("/images/focus_box.png");
		/// <summary>
		/// Bar height is the focus image plus 5 pixels.
		/// </summary>
		public static readonly int HEIGHT						= imageFocus.getHeight()+5;
		public static readonly PNGImage imageBackground			= PRIVOLIXApplication.loadIImage("/images/searchbox_bg.png");
		public static readonly int IMAGE_HEIGHT					= imageBackground.getHeight();
		public static readonly int COLOR_TOP_LEFT_ON			= unchecked((int)0xFF2D92D2);
		public static readonly int COLOR_BOTTOM_RIGHT_ON		= unchecked((int)0xFF2D92D2);
		public static readonly int COLOR_TOP_LEFT_OFF			= unchecked((int)0xFF0B2D4D);
		public static readonly int COLOR_BOTTOM_RIGHT_OFF		= unchecked((int)0xFFA6CEF3);
		public static readonly int COLOR_SEPARATOR				= unchecked((int)0xFFCBCBCB);

		public static readonly int BG_BUTTON_SPACING			= 3;
		public static readonly int MARGIN_RIGHT					= 4;
		/// <summary>
		/// BG_RIGHT and BUTTON_X are static, so each constructor overwrites them for every bar.
		/// </summary>
		private static int BG_RIGHT;
		/// <summary>
		/// Centres the button vertically, e.g. bar 30 and button 20 give y = 5.
		/// </summary>
		public static readonly int BUTTON_Y						= (HEIGHT-ActionButton.HEIGHT)>>1;
		private static int BUTTON_X;
		public static readonly int TEXTFRAME_Y					= (HEIGHT-IMAGE_HEIGHT)>>1;
		/// <summary>
		/// The input starts 17 pixels inside the left margin, within the framed background.
		/// </summary>
		public static readonly int TEXTINPUT_X					= App.VIEW_MARGIN_LEFT+17;
		public static readonly int TEXTINPUT_Y					= (HEIGHT-App.fontDefaultNormal.getHeight())>>1;

		private TextInput ti;
		private ActionButton btnGo;
		private KeypadView keypad;
		public SearchBar(int width) : base(width, SearchBar.HEIGHT) {
			setFont(App.fontDefaultNormal);

			btnGo = new ActionButton(App.getString(App.MENU_OPTION_SEARCH));
			// Right-aligns the button; e.g. width 240 and button width 60 give BUTTON_X = 240-4-60
			// = 176 and BG_RIGHT = 176-3-1 = 172.
			SearchBar.BUTTON_X = this.width-SearchBar.MARGIN_RIGHT-btnGo.getWidth();
			btnGo.setLocation(SearchBar.BUTTON_X, SearchBar.BUTTON_Y);
			SearchBar.BG_RIGHT = SearchBar.BUTTON_X-SearchBar.BG_BUTTON_SPACING-1;
			
			// Input width ends at the frame's right edge, e.g. with a left margin of 4,
			// TEXTINPUT_X = 21 and the width is 172-21 = 151.
			ti = new TextInput(SearchBar.TEXTINPUT_X, SearchBar.TEXTINPUT_Y, SearchBar.BG_RIGHT-SearchBar.TEXTINPUT_X, App.fontDefaultNormal.getHeight());
			ti.setMode(TextInput.MODE_TEXT);
			// Input is capped at TEXTINPUT_MAX characters.
			ti.setMaxCharacters(App.TEXTINPUT_MAX);
			ti.setLocale(App.LOCALE);
			
			setBgColor(App.WHITE);
			addSubview(ti);
		}
		
		public override void setFocused(bool focused){
			base.setFocused(focused);
			// The button's focus follows the bar's.
			btnGo.setFocused(focused);
		}
		
		public String getText(){
			return ti.getText();
		}
		
		public void setText(String text){
			ti.setText(text);
		}
		
		public override Component getActiveLeafComponent(){
			return this;
		}
		public override Component getFirstFocusableLeaf(){
			return this;
		}
		public override Component getLastFocusableLeaf(){
			return this;
		}

		public override int onKeyPressed(int keyCode){
			switch (keyCode){
			case KeyConstants.VK_LEFT:
				// Left at the start or Right at the end of confirmed text returns the key
				// unchanged and skips the base handler, leaving it to the caller.
				if(ti.isConfirmed()&&ti.getCursorIndex()==0){
					return keyCode;
				}
				break;
			case KeyConstants.VK_RIGHT:
				if(ti.isConfirmed()&&ti.getCursorIndex()==ti.getText().Length){
					return keyCode;
				}
				break;
			case KeyConstants.VK_FIRE:
				String keyword = ti.getText();
				// Search runs only once the app state is no longer not-loaded; searches need at
				// least TEXTINPUT_MIN characters, and a shorter one shows a message instead.
				if(App.getState()!=App.STATE_OFFLINE){
					if(keyword.Length<App.TEXTINPUT_MIN){
						// The message's "<x>" placeholder is replaced by the minimum length.
						String info = App.replaceString(App.getString(App.MESSAGE_SEARCH_KEYWORD), "<x>", ""+App.TEXTINPUT_MIN);
						App.showInfoMessage("Search", info);
					}else{
						App.userAgent.search(keyword);
					}
				}
				keyCode = KeyConstants.CONSUMED;
				break;
			}
			return base.onKeyPressed(keyCode);
		}

		public override void onPaint(PRIVOLIXGraphics g){
			if(isFocused()){
				g.setColor(App.DARK_BLUE);
				// Focused bars fill the full height; unfocused ones only get the bottom separator
				// line.
				g.fillRect(0,0, width, height);
				g.drawImage(imageFocus, 2, height>>1, PRIVOLIXGraphics.LEFT|PRIVOLIXGraphics.VCENTER);
			}else{
				g.setColor(COLOR_SEPARATOR);
				g.drawLine(0,height-1, width-1, height-1);
			}
			
			// The background image is cropped to the frame width, BG_RIGHT minus the left margin.
			g.drawRegion(imageBackground, 0, 0, BG_RIGHT-App.VIEW_MARGIN_LEFT, IMAGE_HEIGHT, PRIVOLIXGraphics.TRANS_NONE, App.VIEW_MARGIN_LEFT, TEXTFRAME_Y, PRIVOLIXGraphics.TOP|PRIVOLIXGraphics.LEFT);
			
			// The frame is drawn one pixel outside the image: bottom and right edges in one
			// colour, top and left in another, both brighter when focused.
			g.setColor(isFocused()?COLOR_BOTTOM_RIGHT_ON:COLOR_BOTTOM_RIGHT_OFF);
			g.drawLine(App.VIEW_MARGIN_LEFT-1, TEXTFRAME_Y+IMAGE_HEIGHT, BG_RIGHT, TEXTFRAME_Y+IMAGE_HEIGHT);
			g.drawLine(BG_RIGHT, TEXTFRAME_Y- 1, BG_RIGHT, TEXTFRAME_Y+IMAGE_HEIGHT);
			g.setColor(isFocused()?COLOR_TOP_LEFT_ON:COLOR_TOP_LEFT_OFF);
			g.drawLine(App.VIEW_MARGIN_LEFT-1, TEXTFRAME_Y-1, BG_RIGHT, TEXTFRAME_Y-1);
			g.drawLine(App.VIEW_MARGIN_LEFT-1, TEXTFRAME_Y-1, App.VIEW_MARGIN_LEFT-1, TEXTFRAME_Y+SearchBar.IMAGE_HEIGHT);
			
			// Moves the origin to the button, then straight to the input, then back; the three
			// offsets add up to zero.
			g.translate(SearchBar.BUTTON_X, SearchBar.BUTTON_Y);
			btnGo.onPaint(g);
			g.translate(SearchBar.TEXTINPUT_X-SearchBar.BUTTON_X, SearchBar.TEXTINPUT_Y-SearchBar.BUTTON_Y);
			ti.onPaint(g);
			g.translate(-SearchBar.TEXTINPUT_X, -SearchBar.TEXTINPUT_Y);
		}
		
		public override void onNextFrame(){
			base.onNextFrame();
			// The bar stays invalid on every frame while focused and valid otherwise.
			setValid(!isFocused());
		}
		
		private bool pointerPressed;
		public override bool onPointerPressed(int px, int py){
			pointerPressed = true;
			return base.onPointerPressed(px, py);
		}
		public override bool onPointerDragged(int px, int py){
			pointerPressed = true;
			return base.onPointerDragged(px, py);
		}
		public override bool onPointerReleased(int px, int py){
			if(pointerPressed){
				pointerPressed = false;
				if(isFocused()){
					// A tap right of BUTTON_X counts as the button and sends Fire to the parent;
					// anywhere else opens the keypad.
					if(px>SearchBar.BUTTON_X && px<width){
						parent.onKeyPressed(KeyConstants.VK_FIRE);
					}else{
						// The keypad is created once at the bottom of the screen and reused on
						// later taps.
						if(keypad==null){
							keypad = new KeypadView(ti);
							keypad.setLocation(0,App.VIEW_HEIGHT-KeypadView.HEIGHT);
						}
						keypad.show();
					}
				}
			}
			return true;
		}
	}
}
