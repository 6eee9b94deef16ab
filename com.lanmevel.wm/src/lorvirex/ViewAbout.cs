/*
 * Builds the about dialog from a title bar, a white text block and the logo centred below it, with
 * a menu bar holding only a back button. The text joins the about message, a powered-by line and
 * the version written as APPLICATION_VERSION.APPLICATION_BUILD.
 */
using System;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.lorvirex
{
	public class ViewAbout : AppView
	{
		public static readonly PNGImage imageLanmeVelLogo = PRIVOLIXApplication.loadIImage("/images/about_lanmevel_logo.png");
		
		public ViewAbout() : base(TYPE_DIALOG)
		{
			titleBar = new TitleBar(App.getString(App.MENU_OPTION_ABOUT), width);
			
			String aboutText = App.getString(App.MESSAGE_ABOUT) + 
				"\n\n" + App.getString(App.MESSAGE_POWERED_BY) + 
				"\n" + App.getString(App.MESSAGE_APP_VERSION)	+ " " + App.APPLICATION_VERSION + "." + App.APPLICATION_BUILD + "\n\n";
			TextView tvAbout = new TextView(aboutText, App.fontDefaultNormal, getContentWidth());
			tvAbout.setFgColor(App.WHITE);
			tvAbout.setMargins(App.VIEW_MARGIN_TOP, App.VIEW_MARGIN_BOTTOM, App.TITLE_MARGIN_LEFT, App.TITLE_MARGIN_LEFT);
			tvAbout.setY(TitleBar.HEIGHT);
			
			Picture pctLanmeVel = new Picture(imageLanmeVelLogo);
			// The logo's y depends on the text view's height, so the text view must be built and
			// sized first.
			pctLanmeVel.setY(TitleBar.HEIGHT + tvAbout.getHeight());
			
			menuBar = new MenuBar(width, App.BUTTON_BACK, App.ACTION_NONE);
			
			addSubview(titleBar, Component.TOP);
			addSubview(tvAbout);
			addSubview(pctLanmeVel, Component.HCENTER);
			addSubview(menuBar, Component.BOTTOM);
		}
	}
}
