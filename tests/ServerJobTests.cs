/*
 * Runs user journeys end to end against AppHarness's server: sign-in and the cached catalogue,
 * sections, category loading and caching, search, favourites, subscriptions, purchases, external
 * links, help, exit, refused sign-in, roaming, data plans, upgrades and demo mode. Each test
 * drives keys and taps, then checks the texts shown, the dialog, and how many requests of each
 * action the server got, counted by sent(). texts() joins a view's texts with | and drops a text
 * repeated right after itself, so expectations read |A|B|. browse() and waitExited() cover jobs
 * that hand a URL to the browser or end the app.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using com.lanmevel.wm.component;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using Xunit;

/// <summary>
/// The jobs that go through the content server, each from the app's start as a user does them.
/// </summary>
public class ServerJobTests
{
	private static AppHarness signIn(params string[] serverOptions)
	{
		// The options go to the harness, as with --refuse-login or --upgrade in the tests below.
		AppHarness h = new AppHarness(true, serverOptions);
		h.start();
		h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.content is ViewMedia && h.dialog == null);
		return h;
	}

	private static int sent(AppHarness h, string part)
	{
		// Counts recorded requests that contain the part. The tests end parts with &, so that
		// action=10& does not also match action=105&.
		return h.server.getRequests().FindAll(r => r.Contains(part)).Count;
	}

	private static string shown(AppHarness h)
	{
		return texts(h.content);
	}

	/// <summary>
	/// The texts of a view with a text repeated right after itself (a TextView and its line) once.
	/// </summary>
	private static string texts(Component view)
	{
		// The leading | lets the first text match as well. A text followed by |itself| is removed,
		// so |A|A|B| becomes |A|B|.
		return Regex.Replace("|" + AppHarness.text(view), @"\|([^|]*)(?=\|\1\|)", "");
	}

	/// <summary>
	/// Opens the Options menu and picks its entry at index (0 = Favourites after sign-in).
	/// </summary>
	private static void option(AppHarness h, int index)
	{
		// F2 opens Options. The tests below show entry 3 as Radio, 4 as search, 5 as
		// subscriptions, 6 as help, 7 as about and 8 as exit.
		h.key(Keys.F2);
		for (int i = 0; i < index; i++)
		{
			h.key(Keys.Down);
		}
		h.key(Keys.Return);
	}

	/// <summary>
	/// Opens the root's entry at index (0 Top 10, 1 Recommended, 2 News, 3 My videos, 4 Sports,
	/// 5 Music, 6 Premium) and waits for the category to show.
	/// </summary>
	private static void open(AppHarness h, int index, string expected)
	{
		for (int i = 0; i < index; i++)
		{
			h.key(Keys.Down);
		}
		h.key(Keys.Return);
		// Matches on shown() so that a doubled text does not break the expected string.
		h.waitFor(() => h.dialog == null && shown(h).Contains(expected));
	}

	/// <summary>
	/// Runs the browser stand-in into a fresh log and returns the URLs it was asked to open.
	/// </summary>
	private static string browse(Action action)
	{
		string log = Path.GetTempFileName();
		// The browser program gets the log file through IEXPLORE_LOG. The loop waits up to 10 s
		// because the write may come after the action returns.
		Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
		action();
		DateTime end = DateTime.Now.AddSeconds(10);
		while (new FileInfo(log).Length == 0 && DateTime.Now < end)
		{
			Thread.Sleep(20);
		}
		string result = File.ReadAllText(log);
		File.Delete(log);
		return result;
	}

	/// <summary>
	/// Waits, pumping the canvas's messages (where replies come) but running no frames, for exitApp
	/// to have stopped the app's frame loop.
	/// </summary>
	private static void waitExited()
	{
		// Reads the running application's private state; the loop ends once it reads 3 and fails
		// after 10 s.
		FieldInfo state = typeof(PRIVOLIXApplication).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance);
		DateTime end = DateTime.Now.AddSeconds(10);
		while ((int)state.GetValue(PRIVOLIXApplication.application) != 3)
		{
			Assert.True(DateTime.Now < end, "app did not exit");
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	/// <summary>
	/// Taps the section bar at x (its static sizes are read only once the app has started).
	/// </summary>
	private static void tapSectionBar(AppHarness h, int x)
	{
		// The y is the middle of the section bar, which lies right above the menu bar at the
		// bottom of the view.
		h.tap(x, App.VIEW_HEIGHT - MenuBar.HEIGHT - NavigateBar.HEIGHT / 2);
	}

	[Fact]
	public void SignInShowsTheCatalogueAndTheNextStartShowsTheCachedOneAtOnce()
	{
		using (AppHarness h = signIn())
		{
			// The first sign-in sends action=10& once and fills descriptions such as DESC_TOP_TEN
			// from the server.
			Assert.Contains("|Top 10|Recommended|News|My videos|Sports|Music|Premium|", shown(h));
			h.waitFor(() => App.getString(App.DESC_TOP_TEN) == "The ten best rated clips");
			Assert.Equal(1, sent(h, "action=10&"));

			// The second start shows ViewMedia at once, before any reply, with the catalogue from
			// the cache.
			h.start(null, true);
			Assert.IsType<ViewMedia>(h.content);
			Assert.Contains("News|", shown(h));
			// The sign-in repeats in the background carrying subscriberId 1001. The pause lets any
			// further request arrive before the counts are taken.
			h.waitFor(() => sent(h, "action=105&") == 2);
			Thread.Sleep(300);
			Assert.Contains("&subscriberId=1001&", h.server.getRequests().FindLast(r => r.Contains("action=105&")));
			// action=107& goes once, and action=10& is not sent again.
			Assert.Equal(1, sent(h, "action=107&"));
			Assert.Equal(1, sent(h, "action=10&"));
		}
	}

	[Fact]
	public void SectionsSwitchByArrowKeysSectionBarTapsAndOptions()
	{
		using (AppHarness h = signIn())
		{
			// On the search bar the arrows move in the text.
			h.key(Keys.Up);
			// Typing N and E, then Left and W, inserts W between them to give NWE, while the
			// section stays Clips.
			h.key(Keys.N);
			h.key(Keys.E);
			h.key(Keys.Left);
			h.key(Keys.W);
			Assert.Equal(App.SECTION_CLIPS, App.getSectionIndex());
			Assert.Contains("|NWE|", AppHarness.text(h.content));
			// Down leaves the search bar, so Right now switches to TV.
			h.key(Keys.Down);
			h.key(Keys.Right);
			Assert.Equal(App.SECTION_TV, App.getSectionIndex());
			Assert.Contains("News channels|", shown(h));
			h.key(Keys.Left);
			Assert.Equal(App.SECTION_CLIPS, App.getSectionIndex());
			// A tap 20 px from the right edge picks TV, and one 20 px from the left picks Clips.
			tapSectionBar(h, App.VIEW_WIDTH - 20);
			Assert.Equal(App.SECTION_TV, App.getSectionIndex());
			tapSectionBar(h, 20);
			Assert.Equal(App.SECTION_CLIPS, App.getSectionIndex());
			// Options entry 3 switches to Radio.
			option(h, 3);
			Assert.Equal(App.SECTION_RADIO, App.getSectionIndex());
			Assert.Contains("Talk radio|", shown(h));
		}
	}

	[Fact]
	public void ASecondAndThirdCategoryOpenAsTheFirstAndAnOpenedOneComesFromTheCache()
	{
		using (AppHarness h = signIn())
		{
			// Back keeps focus on the opened entry, so each open(h, 2) moves two further: News at
			// 2, Sports at 4 and Premium at 6, each loaded with its own action=4& request.
			open(h, 2, "Morning headlines|");
			h.key(Keys.Back);
			Assert.Contains("Top 10|", shown(h));
			open(h, 2, "Goal of the week|");
			h.key(Keys.Back);
			open(h, 2, "Premiere trailer|");
			h.key(Keys.Back);
			Assert.Equal(3, sent(h, "action=4&"));
			// Four Ups go from Premium back to News. Opening it again sends no new request, so it
			// comes from the cache.
			for (int i = 0; i < 4; i++)
			{
				h.key(Keys.Up);
			}
			open(h, 0, "Morning headlines|");
			Assert.Equal(3, sent(h, "action=4&"));
			h.key(Keys.Back);
			Assert.Contains("Top 10|", shown(h));
		}
	}

	[Fact]
	public void AClipsRootSentWithoutContentsListsTheAppsOwnEntriesAndAListBoundToNothingIsEmpty()
	{
		using (AppHarness h = signIn())
		{
			// This root has no contents key, yet after onData the list shows Top 10, Recommended
			// and My videos.
			JSONObject root = new JSONObject("{name: \"ALL VIDEO CLIPS\"}");
			ViewMedia view = new ViewMedia(root, true, true, false);
			view.onData(root);
			Assert.Contains("|Top 10|Recommended|My videos|", texts(view));
			ShadowView list = new ShadowView(200);
			// onData gave the root a contents array, since getJSONArray would throw otherwise.
			// Binding null afterwards empties the list.
			list.bind(root.getJSONArray("contents"));
			list.bind(null);
			Assert.Empty(list.getSubviews());
		}
	}

	[Fact]
	public void AnIconWaitingTooLongGivesItsSlotToTheNextItemsOwnIcon()
	{
		using (AppHarness h = signIn())
		{
			// contentIcon is private and is read by reflection to see which icon each item holds.
			FieldInfo iconField = typeof(ContentInfo).GetField("contentIcon", BindingFlags.NonPublic | BindingFlags.Instance);
			ContentInfo first = new ContentInfo(200, new JSONObject("{id: \"50\", name: \"News channels\", type: 4}"), false);
			ContentInfo second = new ContentInfo(200, new JSONObject("{id: \"501\", name: \"City News 24\", type: 4}"), false);
			ContentIcon secondIcon = (ContentIcon)iconField.GetValue(second);
			// Clearing the shared static contentIconDownloading lets the first item start its
			// download.
			ContentInfo.contentIconDownloading = null;
			// The first download's reply is not handed on while the frames run.
			first.onNextFrame();
			// More than LOADING_TIME_OUT frames of the second item let it take over from the
			// first, which is still waiting.
			for (int i = 0; i <= ContentInfo.LOADING_TIME_OUT + 1; i++)
			{
				second.onNextFrame();
			}
			// The second item keeps its own icon object and that icon loads, while the first
			// item's icon never gets an image.
			Assert.Same(secondIcon, iconField.GetValue(second));
			h.waitFor(() => secondIcon.getImage() != null);
			Assert.Null(((ContentIcon)iconField.GetValue(first)).getImage());
		}
	}

	[Fact]
	public void BackOnTheLoadingOverlayCancelsTheCategoryRequest()
	{
		using (AppHarness h = signIn())
		{
			h.key(Keys.Down);
			h.key(Keys.Down);
			// The 0 runs no frames, so the loading overlay for News is still up.
			h.key(Keys.Return, 0);
			Assert.IsType<ViewLoading>(h.dialog);
			h.key(Keys.Back);
			Assert.Null(h.dialog);
			// The request was already sent once. After its reply has had time and frames have run,
			// the root is still shown and News did not open.
			h.waitFor(() => sent(h, "action=4&") == 1);
			Thread.Sleep(300);
			h.frames(3);
			Assert.Contains("|My videos|Sports|", shown(h));
			Assert.DoesNotContain("Morning headlines", shown(h));
		}
	}

	[Fact]
	public void SearchRefusesAShortKeywordAndGroupsResultsByTypeWithMorePerGroup()
	{
		using (AppHarness h = signIn())
		{
			// Up goes to the search bar. A single N makes Return refuse with a dialog, and no
			// search request is sent.
			h.key(Keys.Up);
			h.key(Keys.N);
			h.key(Keys.Return);
			Assert.Contains("at least 2 characters", texts(h.dialog));
			h.key(Keys.Return);
			Assert.Equal(0, sent(h, "action=8&"));

			// Back closes the dialog; E and a space lengthen the keyword enough to search.
			h.key(Keys.Back);
			h.key(Keys.E);
			h.key(Keys.Space);
			h.key(Keys.Return);
			h.waitFor(() => h.content is ViewSearch && h.dialog == null);
			// Results are grouped under Radio, Clips and TV. Clips shows three items and then
			// More, and that More is the only one in the list.
			Assert.Contains("|19 results found|Radio|Clips|Morning headlines|M\u00e9t\u00e9o du jour|Markets + business|More|TV|", shown(h));
			Assert.Single(Regex.Matches(shown(h), @"\|More\|"));
			Assert.DoesNotContain("Goal of the week", shown(h));
			// Four downs land on More, which lists the rest of the Clips results, such as Broken
			// replay, without any radio result.
			for (int i = 0; i < 4; i++)
			{
				h.key(Keys.Down);
			}
			h.key(Keys.Return);
			Assert.Contains("Broken replay|", shown(h));
			Assert.DoesNotContain("Radio Qu\u00e9bec", shown(h));
		}
	}

	[Fact]
	public void BackAfterASearchFromTvReturnsToTv()
	{
		using (AppHarness h = signIn())
		{
			h.key(Keys.Right);
			// Options entry 4 opens search from the TV section. Back from the results returns to
			// TV, not Clips.
			option(h, 4);
			h.key(Keys.R);
			h.key(Keys.E);
			h.key(Keys.Return);
			h.waitFor(() => h.content is ViewSearch && h.dialog == null && shown(h).Contains("results found"));
			h.key(Keys.Back);
			Assert.Equal(App.SECTION_TV, App.getSectionIndex());
			Assert.Contains("News channels|", shown(h));
		}
	}

	[Fact]
	public void FavouritesAreAddedDeletedAndSyncedAndFetchedAtSignInWhenNoneAreStored()
	{
		using (AppHarness h = signIn())
		{
			open(h, 2, "Morning headlines|");
			// Adding from the opened News category asks for confirmation. After Return the add for
			// 101 is sent, pendingContents empties, and the favourites dialog lists the clip.
			option(h, 0);
			Assert.Contains("Add \"Morning headlines\" to your favourites?", texts(h.dialog));
			h.key(Keys.Return);
			h.waitFor(() => sent(h, "action=14&contentId=101&") == 1 && App.appFaves.getJSONArray("pendingContents").Length == 0);
			Assert.Contains("Morning headlines|", texts(h.dialog));

			// With the favourites file deleted, the next start fetches favourites with a second
			// action=10& and gets the one clip back.
			File.Delete(AppHarness.dir + "cache/app_faves");
			h.start(null, true);
			h.waitFor(() => sent(h, "action=10&") == 2 && App.getFavesByType(App.CONTENT_TYPE_VIDEO_CLIPS).Length == 1);

			option(h, 0);
			// F1 removes the clip locally at once, before the remove for 101 is sent and the
			// pending list empties.
			h.key(Keys.F1);
			Assert.Equal(0, App.getFavesByType(App.CONTENT_TYPE_VIDEO_CLIPS).Length);
			h.waitFor(() => sent(h, "action=15&contentId=101&") == 1 && App.appFaves.getJSONArray("pendingContents").Length == 0);
		}
	}

	[Fact]
	public void AFavouriteBeyondFifteenOfOneTypeIsRefused()
	{
		using (AppHarness h = new AppHarness(true))
		{
			// Starts from an empty cache and writes NUMBER_PER_FAVE type-3 clips with ids from 900
			// up, filling that type.
			foreach (string file in Directory.GetFiles(AppHarness.dir + "cache"))
			{
				File.Delete(file);
			}
			string faves = "";
			for (int i = 0; i < App.NUMBER_PER_FAVE; i++)
			{
				faves += (i > 0 ? "," : "") + "{id: \"" + (900 + i) + "\", name: \"Clip " + i + "\", type: 3}";
			}
			File.WriteAllText(AppHarness.dir + "cache/app_faves", "{contents: [" + faves + "]}");
			h.start(null, true);
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.dialog == null);
			open(h, 2, "Morning headlines|");
			option(h, 0);
			// The add is refused with a dialog, and the count stays at the limit.
			h.key(Keys.Return);
			Assert.Contains("maximum number of favourites", texts(h.dialog));
			Assert.Equal(App.NUMBER_PER_FAVE, App.getFavesByType(App.CONTENT_TYPE_VIDEO_CLIPS).Length);
		}
	}

	[Fact]
	public void SubscriptionsListTheCurrentAndTheMonthlyPackages()
	{
		using (AppHarness h = signIn())
		{
			option(h, 5);
			Assert.IsType<ViewSubscription>(h.content);
			// Current subscriptions come first, then the monthly packages with prices; the locked
			// trailer is not listed.
			Assert.Contains("|Your current subscriptions|TV Plus|Monthly|Movie Pass|$4.99|Sports Extra|$6.99|", shown(h));
			Assert.DoesNotContain("Premiere trailer", shown(h));
		}
	}

	[Fact]
	public void BuyingALockedItemIsRefusedByBillingAndTheItemStaysLocked()
	{
		using (AppHarness h = signIn())
		{
			open(h, 6, "Premiere trailer|");
			h.key(Keys.Return);
			Assert.IsType<ViewPurchase>(h.content);
			Assert.Contains("Premiere trailer|", shown(h));
			Assert.Contains("Movie Pass|", shown(h));
			// Down and Return pick Movie Pass, and the confirmation shows its price.
			h.key(Keys.Down);
			h.key(Keys.Return);
			Assert.Equal("|Please confirm|Movie Pass|$4.99|OK|Cancel|", texts(h.dialog));
			// OK sends action=104& with price code MOVIEPASS once, and the server declines.
			h.key(Keys.Return);
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("Payment declined", texts(h.dialog));
			Assert.Equal(1, sent(h, "action=104&priceCode=MOVIEPASS&"));
			h.key(Keys.Return);
			h.key(Keys.F1);
			// The item stays locked: no feature code is accessible, and Return opens the purchase
			// screen again.
			Assert.Null(App.getFeaturCodeAccessable(((AppDataView)h.content).getCurrentData()));
			h.key(Keys.Return);
			Assert.IsType<ViewPurchase>(h.content);
		}
	}

	[Fact]
	public void ExternalItemsOpenTheirBuyOrLinkUrlInTheBrowser()
	{
		using (AppHarness h = signIn())
		{
			// The fourth Music item is external; Return on Buy hands its buy URL to the browser.
			open(h, 5, "Summer hit ringtone|");
			for (int i = 0; i < 3; i++)
			{
				h.key(Keys.Down);
			}
			h.key(Keys.Return);
			Assert.Contains("Summer hit ringtone|", texts(h.dialog));
			Assert.Contains("Select Buy to continue.", texts(h.dialog));
			Assert.Equal("http://shop.carrier.example/buy/701\n", browse(() => h.key(Keys.Return)));
			// Two downs reach the next external item, whose Go opens its link URL.
			h.key(Keys.Down);
			h.key(Keys.Down);
			h.key(Keys.Return);
			Assert.Contains("Select Go to continue.", texts(h.dialog));
			Assert.Equal("http://band.example/\n", browse(() => h.key(Keys.Return)));
		}
	}

	[Fact]
	public void HelpFollowsTheScreenAndAboutShowsVersionAndBuild()
	{
		using (AppHarness h = signIn())
		{
			// Help is chosen per screen from these texts, so they must have arrived first.
			h.waitFor(() => App.appText.optJSONObject("helpTexts_en") != null);
			// Help follows the section: Clips, then TV after Right. F1 closes each dialog, entry 7
			// shows the version, and F2 inside search gives search help.
			option(h, 6);
			Assert.Contains("Clips Help|Open a category and pick a clip", texts(h.dialog));
			h.key(Keys.F1);
			h.key(Keys.Right);
			option(h, 6);
			Assert.Contains("TV Help|Pick a channel", texts(h.dialog));
			h.key(Keys.F1);
			option(h, 7);
			Assert.Contains("Version 1.0.1", texts(h.dialog));
			h.key(Keys.F1);
			option(h, 4);
			h.key(Keys.F2);
			Assert.Contains("Search Help|Type at least two letters", texts(h.dialog));
		}
	}

	[Fact]
	public void ExitConfirmsShowsThanksAndLogsOff()
	{
		using (AppHarness h = signIn())
		{
			// Confirming exit shows thanks, stops the app and sends exactly one action=2 with the
			// session.
			option(h, 8);
			Assert.Contains("Do you want to exit?|Exit|Cancel|", texts(h.dialog));
			h.key(Keys.Return);
			Assert.Contains("Thank you!|", shown(h));
			waitExited();
			Assert.Equal(1, sent(h, "?action=2&sessionId=5001"));
		}
	}

	[Fact]
	public void RefusedSignInOffersRetryAndOffline()
	{
		using (AppHarness h = new AppHarness(true, "--refuse-login"))
		{
			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("Sign-in failed", texts(h.dialog));
			// Left and Return retry, sending action=105& a second time. Return on the next dialog
			// goes offline, where My videos is still listed.
			h.key(Keys.Left);
			h.key(Keys.Return);
			h.waitFor(() => sent(h, "action=105&") == 2 && h.dialog is AppDialog);
			h.key(Keys.Return);
			Assert.Contains("My videos|", shown(h));
		}
	}

	[Fact]
	public void RoamingOffersOnlyExitAndSendsNothing()
	{
		// The variable is cleared in finally so that later tests do not start roaming.
		Environment.SetEnvironmentVariable("PHONE_ROAMING", "1");
		try
		{
			using (AppHarness h = new AppHarness(true))
			{
				h.start();
				// The dialog's only button is Exit; the app exits and the server receives no
				// request at all.
				Assert.Contains("Roaming|You are roaming.", texts(h.dialog));
				Assert.EndsWith("|Exit|", texts(h.dialog));
				h.key(Keys.Return);
				waitExited();
				Assert.Empty(h.server.getRequests());
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("PHONE_ROAMING", null);
		}
	}

	[Fact]
	public void NoDataPlanOpensThePlanAndExitsOrSignsInAgainAcceptingCharges()
	{
		using (AppHarness h = new AppHarness(true, "--no-data-plan"))
		{
			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("No data plan|", texts(h.dialog));
			// Return hands an http URL to the browser, and the app exits.
			Assert.StartsWith("http://", browse(() => h.key(Keys.Return)));
			waitExited();

			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			// On the second start Right and Return accept charges, and the new sign-in carries
			// brwChrgOk=1.
			h.key(Keys.Right);
			h.key(Keys.Return);
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.content is ViewMedia);
			Assert.Contains("&brwChrgOk=1&", h.server.getRequests().FindLast(r => r.Contains("action=105&")));
		}
	}

	[Fact]
	public void ANewVersionIsDownloadedInTheBrowserOrTheForcedOneExits()
	{
		using (AppHarness h = new AppHarness(true, "--upgrade", "1"))
		{
			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("A new version is required.", texts(h.dialog));
			// With --upgrade 1 the version is required, and Right and Return exit without a
			// download.
			h.key(Keys.Right);
			h.key(Keys.Return);
			waitExited();
		}
		using (AppHarness h = new AppHarness(true, "--upgrade", "2"))
		{
			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("A new version is available.", texts(h.dialog));
			// With --upgrade 2 the version is optional; Return opens the .cab download in the
			// browser and the app exits.
			Assert.Equal(h.server.getUrl() + "download/lorvirex.cab\n", browse(() => h.key(Keys.Return)));
			waitExited();
		}
	}

	[Fact]
	public void ContinueOnAnOptionalNewVersionSignsInAndShowsTheCatalogue()
	{
		using (AppHarness h = new AppHarness(true, "--upgrade", "2"))
		{
			h.start();
			h.waitFor(() => h.dialog is AppDialog);
			Assert.Contains("A new version is available.", texts(h.dialog));
			// Right and Return continue past the optional upgrade to sign-in and the catalogue.
			h.key(Keys.Right);
			h.key(Keys.Return);
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.content is ViewMedia && h.dialog == null);
			Assert.Contains("|Top 10|Recommended|News|", shown(h));
		}
	}

	[Fact]
	public void DemoModeLoadsTheWholeCatalogueFromTheDemoUrl()
	{
		using (AppHarness h = new AppHarness(true))
		{
			// The extra header gives a demo content URL. The first request is /demo,
			// appDataLoadFromFile is set, no sign-in is sent, and opening News still sends one
			// action=4& for categoryId=10.
			h.start(null, false, "Demo-Content-Url: " + h.server.getUrl() + "demo");
			h.waitFor(() => h.content is ViewMedia && shown(h).Contains("News|"));
			Assert.True(App.appDataLoadFromFile);
			open(h, 2, "Morning headlines|");
			Assert.Equal("/demo?", h.server.getRequests()[0]);
			Assert.Equal(1, sent(h, "/demo"));
			Assert.Equal(0, sent(h, "action=105&"));
			Assert.Equal(1, sent(h, "action=4&categoryId=10&"));
		}
	}
}
