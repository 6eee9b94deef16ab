/*
 * A help screen made of a title bar, a scrollable text and a back menu bar. The text comes from
 * the app's help texts for the current language, chosen by the type of view currently shown on the
 * canvas and, for media or player views, by section. The title is adjusted to match. Any exception
 * during the lookup leaves the text null, and DIALOG_NO_INFO is shown instead.
 */
namespace com.lanmevel.wm.lorvirex
{

	using System;

	using JSONArray = org.json.me.JSONArray;
	using JSONObject = org.json.me.JSONObject;

	using TitleBar = com.lanmevel.wm.component.TitleBar;
	using MenuBar = com.lanmevel.wm.component.MenuBar;
	using ShadowScrollView = com.lanmevel.wm.component.ShadowScrollView;
	using Component = com.lanmevel.wm.toolkit.ui.Component;
	using PRIVOLIXApplication = com.lanmevel.wm.toolkit.ui.PRIVOLIXApplication;
	using TextView = com.lanmevel.wm.toolkit.ui.TextView;

	public class ViewHelp : AppView
	{

		public ViewHelp() : base(TYPE_DIALOG)
		{
			titleBar = new TitleBar(App.getString(App.MENU_OPTION_HELP), width);

			ShadowScrollView svMain = new ShadowScrollView(width, height - TitleBar.HEIGHT - MenuBar.HEIGHT, NONE);
			svMain.setY(TitleBar.HEIGHT);
			// Each scroll step is a quarter of the visible height; for example, 200 pixels scroll
			// by 50.
			svMain.setScrollStepY(svMain.getHeight() >> 2);

			string text = null;
			try
			{
				// The key is "helpTexts_" plus the first two characters of LOCALE, for example
				// "helpTexts_fr" for "fr_FR". A LOCALE shorter than two characters makes Substring
				// throw, and the catch handles it.
				JSONObject json = App.appText.optJSONObject("helpTexts_" + App.LOCALE.Substring(0, 2));
				if (json != null)
				{
					// The cast throws when the shown content is not an AppDataView, which also
					// ends up in the fallback text.
					AppDataView viewContent = (AppDataView) PRIVOLIXApplication.canvas.getContent();
					if (viewContent is ViewMedia || viewContent is ViewPlayer)
					{
						switch (App.getSectionIndex())
						{
							case App.SECTION_CLIPS:
								// French titles get " - " between the section name and the help
								// word, and other locales get a single space.
								titleBar.setText(App.getString(App.MENU_MAIN_CLIPS) + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.MENU_OPTION_HELP));
								if (viewContent is ViewPlayer) //currently showing the foreground Player, so it is a clip
								{
									// getString throws when the key is missing and so leads to the
									// fallback text, while optString with a null default simply
									// yields null.
									text = json.getString("playerClip");
								}
								else if (viewContent.viewData.optString("id").StartsWith("file:"))
								{
									text = json.optString("local", null);
								}
								else
								{
									text = json.getString("clips");
								}
								break;
							case App.SECTION_TV:
								titleBar.setText(App.getString(App.MENU_MAIN_TV) + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.MENU_OPTION_HELP));
								text = json.getString("tv");
								break;
							case App.SECTION_RADIO:
								titleBar.setText(App.getString(App.MENU_MAIN_RADIO) + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.MENU_OPTION_HELP));
								text = json.getString("radio");
								break;
						}
					}
					else if (viewContent is ViewSubscription || viewContent is ViewPurchase)
					{
						titleBar.setText(App.getString(App.MENU_OPTION_SUBSCRIPTIONS) + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.MENU_OPTION_HELP));
						text = json.getString("subscriptions");
					}
					else if (viewContent is ViewSearch)
					{
						titleBar.setText(App.getString(App.MENU_OPTION_SEARCH) + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.MENU_OPTION_HELP));
						text = json.getString("search");
					}
				}
			}
			catch (Exception)
			{
			}
			if (text == null)
			{
				text = App.getString(App.DIALOG_NO_INFO);
			}

			TextView tvHelp = new TextView(text, App.fontDefaultNormal, svMain.getContentWidth());
			tvHelp.setFgColor(App.WHITE);
			tvHelp.setMargins(App.VIEW_MARGIN_TOP, App.VIEW_MARGIN_BOTTOM, App.TITLE_MARGIN_LEFT, 0);
			svMain.addSubview(tvHelp);

			menuBar = new MenuBar(width, App.BUTTON_BACK, App.ACTION_NONE);

			addSubview(titleBar, TOP);
			addSubview(svMain);
			addSubview(menuBar, BOTTOM);
		}

		public override int onKeyPressed(int keyCode)
		{
			// Every key press marks the view for repaint before the base handles the key.
			setValid(false);

			return base.onKeyPressed(keyCode);
		}
	}

}
