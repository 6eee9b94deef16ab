/*
 * Drives the whole app through AppHarness with key presses, frames and waits, then checks the view
 * shown, the media player's state, locator and time, and the dialogs raised while playing clips,
 * TV, radio, local files and launch links. start() signs in and waits on the Clips root, and
 * open() counts Down presses from the focused entry, so the counts depend on the root order in the
 * class summary. Private timers, panels, msToString and the control's visibility flag are reached
 * by reflection. The last tests check VideoComponent and calculateNewMediaTime without the
 * harness.
 */
using System;
using System.IO;
using System.Reflection;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;
using Xunit;

/// <summary>
/// Playing through the players (ViewPlayer*, AppPlayer, VideoComponent, Player and the Windows
/// Media Player stand-in), from the keys a user presses. Clips root: News 2, Sports 4, Music 5,
/// Premium 6 downs from Top 10.
/// </summary>
public class PlaybackTests
{
	/// <summary>
	/// Starts signed in, on the Clips root.
	/// </summary>
	private static AppHarness start()
	{
		AppHarness h = new AppHarness(true);
		h.start();
		// Load success alone is not enough: the root list must show, with no dialog over it,
		// before keys can reach the list.
		h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.content is ViewMedia && h.dialog == null);
		return h;
	}

	/// <summary>
	/// Moves down, selects, and waits until the list or player opened shows nothing over it.
	/// </summary>
	private static void open(AppHarness h, int downs, string shown)
	{
		for (int i = 0; i < downs; i++)
		{
			h.key(Keys.Down);
		}
		h.key(Keys.Return);
		// Waiting for no dialog as well as the text means the next keys reach the new view rather
		// than a loading overlay.
		h.waitFor(() => h.dialog == null && AppHarness.text(h.content).Contains(shown));
	}

	private static void waitPlaying(AppHarness h)
	{
		// 400 is the state VideoComponent reports after play(), 300 after pause() and 1000 after
		// stop(), as the last tests show.
		h.waitFor(() => App.mediaPlayer.getState() == 400 && h.dialog == null);
	}

	/// <summary>
	/// Moves one of AppPlayer's timers the given time into the past.
	/// </summary>
	private static void pastTimer(string name, long ms)
	{
		// TickCount minus ms places the timer's start ms milliseconds ago. With BACKLIGHT_IN +
		// 1000, the next frame finds that timeout a second past due.
		typeof(AppPlayer).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Environment.TickCount - ms);
	}

	/// <summary>
	/// Whether the player's video control is set to show (its Visible also asks the canvas, which
	/// the harness never shows on the screen).
	/// </summary>
	private static bool videoShown()
	{
		return (bool)typeof(System.Windows.Forms.Control).GetField("is_visible", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.mediaPlayer.getPlayer());
	}

	private static Component field(object o, string name)
	{
		// Reads one of ViewPlayerClip's private component fields, such as the playlist ssvContents
		// or viewPanel.
		return (Component)typeof(ViewPlayerClip).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void ClipPausesPlaysSeeksOnHeldKeysAndShowsThePlaylist()
	{
		using (AppHarness h = start())
		{
			open(h, 2, "Morning headlines");
			// Return on the category's first item starts playing it.
			h.key(Keys.Return);
			waitPlaying(h);
			Assert.IsType<ViewPlayerClip>(h.content);
			// Return toggles the player, from 400 to 300 and back to 400.
			h.key(Keys.Return);
			Assert.Equal(300, App.mediaPlayer.getState());
			h.key(Keys.Return);
			Assert.Equal(400, App.mediaPlayer.getState());
			// Media time is in microseconds. Holding Right for six frames must have seeked at
			// least 15 s forward.
			h.hold(Keys.Right, 6);
			Assert.True(App.mediaPlayer.getMediaTime() >= 15000000L);
			// Up shows the playlist and hides the panel. After DELAY_HIDE_LIST + 1 frames with no
			// key, the list hides and the panel returns.
			h.key(Keys.Up);
			Assert.True(field(h.content, "ssvContents").isVisible());
			Assert.False(field(h.content, "viewPanel").isVisible());
			h.frames(ViewPlayerClip.DELAY_HIDE_LIST + 1);
			Assert.True(field(h.content, "viewPanel").isVisible());
		}
	}

	[Fact]
	public void TvChannelListSwitchesChannelRightSoftKeyOffersFavouritesLeftGoesBack()
	{
		using (AppHarness h = start())
		{
			// Right switches Clips to TV, whose first category lists World Report.
			h.key(Keys.Right);
			open(h, 0, "World Report");
			h.key(Keys.Return);
			waitPlaying(h);
			// Down and Return inside the playing channel pick the next channel, and the locator
			// changes to live/502.
			h.key(Keys.Down);
			h.key(Keys.Return);
			h.waitFor(() => App.mediaPlayer.getLocator().EndsWith("/live/502") && App.mediaPlayer.getState() == 400);
			Assert.IsType<ViewPlayerTV>(h.content);
			// F2 is the right soft key; its dialog names the channel for favourites.
			h.key(Keys.F2);
			Assert.Contains("\"World Report\"", AppHarness.text(h.dialog));
			h.key(Keys.Right);
			h.key(Keys.Return);
			// After the dialog closes, F1 goes back to the list and stops the TV stream, leaving
			// state 1000.
			h.key(Keys.F1);
			Assert.IsType<ViewMedia>(h.content);
			Assert.Equal(1000, App.mediaPlayer.getState());
		}
	}

	[Fact]
	public void RadioKeepsPlayingOnBackAndNowPlayingReturnsToIt()
	{
		using (AppHarness h = start())
		{
			// Left from Clips leads to the Radio section.
			h.key(Keys.Left);
			open(h, 0, "Radio Talk");
			h.key(Keys.Return);
			waitPlaying(h);
			View radio = h.content;
			Assert.IsType<ViewPlayerRadio>(radio);
			// Unlike TV, going back from radio keeps state 400, so the stream goes on under the
			// list.
			h.key(Keys.F1);
			Assert.IsType<ViewMedia>(h.content);
			Assert.Equal(400, App.mediaPlayer.getState());
			// F2 then Return reopens the very same radio view object, not a new one.
			h.key(Keys.F2);
			h.key(Keys.Return);
			Assert.Same(radio, h.content);
		}
	}

	[Fact]
	public void ItemWithoutUrlAsksForItAndLockedItemOpensThePurchaseScreen()
	{
		using (AppHarness h = start())
		{
			// The second News item has no url. Playing it asks the server for one, and the locator
			// then ends in media/102.
			open(h, 2, "Morning headlines");
			h.key(Keys.Down);
			h.key(Keys.Return);
			waitPlaying(h);
			Assert.EndsWith("/media/102", App.mediaPlayer.getLocator());
			// Two F1 presses go back from the player and then from News to the root, leaving focus
			// on News.
			h.key(Keys.F1);
			h.key(Keys.F1);
			// Focus is still on News at entry 2, so four more downs reach Premium at 6.
			open(h, 4, "Premiere trailer");
			h.key(Keys.Return);
			Assert.IsType<ViewPurchase>(h.content);
			// A locked item opens the purchase screen and starts nothing, so no player is
			// registered as now playing.
			Assert.Null(App.viewNowPlaying);
		}
	}

	[Fact]
	public void UnopenableMediaGivesTheFailedDialogWhoseRetryAndCancelWork()
	{
		using (AppHarness h = start())
		{
			// Four downs reach Sports, whose third item cannot be opened.
			open(h, 4, "Broken replay");
			h.key(Keys.Down);
			h.key(Keys.Down);
			h.key(Keys.Return);
			h.waitFor(() => AppHarness.text(h.dialog).Contains("Media failed"));
			View failed = h.dialog;
			// Return retries. A new failed dialog object, not the same one, shows that the retry
			// ran and failed again.
			h.key(Keys.Return);
			h.waitFor(() => h.dialog != failed && AppHarness.text(h.dialog).Contains("Media failed"));
			// Right and Return choose Cancel, which closes the dialog and leaves no player
			// registered.
			h.key(Keys.Right);
			h.key(Keys.Return);
			Assert.Null(h.dialog);
			Assert.IsType<ViewMedia>(h.content);
			Assert.Null(App.viewNowPlaying);
		}
	}

	[Fact]
	public void VideoGoesFullScreenAfterTenSecondsAndAnyKeyBringsItBack()
	{
		using (AppHarness h = start())
		{
			open(h, 2, "Morning headlines");
			h.key(Keys.Return);
			waitPlaying(h);
			// With the backlight timer a second past due, the next frame switches the video to
			// full screen over the canvas's whole client area.
			pastTimer("backlightTimer", AppPlayer.BACKLIGHT_IN + 1000);
			h.frames(1);
			Assert.True(App.mediaPlayer.isFullscreen());
			Assert.Equal(h.canvas.ClientRectangle, App.mediaPlayer.getPlayer().Bounds);
			// Any key, here End, brings back the normal player at VIDEO_HEIGHT.
			h.key(Keys.End);
			Assert.False(App.mediaPlayer.isFullscreen());
			Assert.Equal(App.VIDEO_HEIGHT, App.mediaPlayer.getPlayer().Height);
		}
	}

	[Fact]
	public void CallPausesWithResumeDialogAndTheNextStartResumesFromTheSavedPosition()
	{
		using (AppHarness h = start())
		{
			open(h, 2, "Morning headlines");
			h.key(Keys.Return);
			waitPlaying(h);
			// The player is sought to 5 s, and two frames let the app see the position before F3.
			App.mediaPlayer.setMediaTime(5000000L);
			h.frames(2);
			// F3 pauses to 300 and shows a dialog naming the clip; Return there resumes from about
			// 5 s.
			h.key(Keys.F3);
			Assert.Equal(300, App.mediaPlayer.getState());
			Assert.Contains("\"Morning headlines\"", AppHarness.text(h.dialog));
			h.key(Keys.Return);
			waitPlaying(h);
			h.frames(2);
			Assert.InRange(App.mediaPlayer.getMediaTime(), 5000000L, 6000000L);
			// F4 leaves with the clip's dialog up. The next start then offers that clip again, so
			// the position was saved across starts.
			h.key(Keys.F4);
			Assert.Contains("\"Morning headlines\"", AppHarness.text(h.dialog));
			h.start(null, true);
			h.waitFor(() => h.dialog != null && AppHarness.text(h.dialog).Contains("\"Morning headlines\""));
			h.key(Keys.Return);
			waitPlaying(h);
			h.frames(2);
			// The resumed time lies between 5 s and 7 s: the saved position plus the play time
			// since.
			Assert.InRange(App.mediaPlayer.getMediaTime(), 5000000L, 7000000L);
		}
	}

	[Fact]
	public void IdleReminderCountsDownThenStopsTheStreamAndResumeReplays()
	{
		using (AppHarness h = start())
		{
			open(h, 2, "Morning headlines");
			h.key(Keys.Return);
			waitPlaying(h);
			// With both timers past due, the first frame goes full screen and starts the idle
			// reminder at 60 seconds.
			pastTimer("backlightTimer", AppPlayer.BACKLIGHT_IN + 1000);
			pastTimer("streamingTimer", AppPlayer.REMIND_IN + 1000);
			h.frames(1);
			// The full-screen video going away under the mouse pointer is no touch.
			typeof(PRIVOLIXCanvas).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(MouseEventArgs) }, null).Invoke(h.canvas, new object[] { null, new MouseEventArgs(MouseButtons.None, 0, 120, 160, 0) });
			Assert.Contains("stops in 60 seconds", AppHarness.text(h.dialog));
			// The countdown drops one second per getFramePerSecond frames. After 59 more seconds
			// the stream stops and no player is registered.
			h.frames(PRIVOLIXCanvas.getFramePerSecond());
			Assert.Contains("stops in 59 seconds", AppHarness.text(h.dialog));
			h.frames(59 * PRIVOLIXCanvas.getFramePerSecond());
			Assert.Contains("The stream was stopped.", AppHarness.text(h.dialog));
			Assert.Null(App.viewNowPlaying);
			// Return on the stopped dialog plays the clip again in the clip player.
			h.key(Keys.Return);
			waitPlaying(h);
			Assert.IsType<ViewPlayerClip>(h.content);
		}
	}

	[Fact]
	public void ClipEndShowsMoreLikeThisWhereRateSendsStarsAndReplayPlaysAgain()
	{
		using (AppHarness h = start())
		{
			// Five downs reach Music, and its second item is played.
			open(h, 5, "Studio rehearsal");
			h.key(Keys.Down);
			h.key(Keys.Return);
			waitPlaying(h);
			// Ends in full screen: the more-like-this screen takes the first key.
			pastTimer("backlightTimer", AppPlayer.BACKLIGHT_IN + 1000);
			h.frames(1);
			// Seeking to 34.9 s lets the clip end within the wait, which brings the more-like-this
			// screen.
			App.mediaPlayer.setMediaTime(34900000L);
			h.waitFor(() => h.content is ViewMoreLikeThis);
			string shown = AppHarness.text(h.content);
			foreach (string s in new[] { "Replay", "Rate", "Add to favourites", "Live session", "Other" })
			{
				Assert.Contains(s, shown);
			}
			// Down, two Rights and Return give a rating, after which the screen shows 1 vote.
			h.key(Keys.Down);
			h.key(Keys.Right);
			h.key(Keys.Right);
			h.key(Keys.Return);
			h.waitFor(() => AppHarness.text(h.content).Contains("1 vote|"));
			// Return then replays, reopening media/302.
			h.key(Keys.Return);
			waitPlaying(h);
			Assert.EndsWith("/media/302", App.mediaPlayer.getLocator());
		}
	}

	[Fact]
	public void LocalFileFromMyVideosPlays()
	{
		// A unique folder under /My Documents keeps runs from seeing each other's files.
		string folder = "/My Documents/test-" + Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(folder);
		// 160000 bytes is 10 s at 16000 bytes per second, matching the 10000000 duration checked
		// below.
		File.WriteAllBytes(folder + "/beach.3gp", new byte[160000]);
		try
		{
			using (AppHarness h = new AppHarness(false))
			{
				h.start();
				h.waitFor(() => h.dialog is AppDialog);
				// The app starts on a dialog. This Return answers it, and the next Return opens
				// the local list without running frames.
				h.key(Keys.Return);
				// The files are read on a thread of their own; the list is built on the canvas's thread.
				h.key(Keys.Return, 0);
				((ViewLoading)h.dialog).getAction().Join();
				// The overlay is still up after the reading thread ends, because the list is built
				// only when frames run.
				Assert.IsType<ViewLoading>(h.dialog);
				h.waitFor(() => h.dialog == null && AppHarness.text(h.content).Contains("beach.3gp"));
				h.key(Keys.Return);
				waitPlaying(h);
				Assert.EndsWith("/beach.3gp", App.mediaPlayer.getLocator());
				Assert.Equal(10000000L, App.mediaPlayer.getDuration());
				Assert.True(videoShown());
				// Ends with no more-like-this screen: Back leaves no video over the list.
				App.mediaPlayer.setMediaTime(9900000L);
				// The clip ends by itself, and the now-playing player is cleared.
				h.waitFor(() => App.viewNowPlaying == null);
				// Back returns to the list, and the video control is set hidden as well.
				h.key(Keys.Back);
				Assert.Contains("beach.3gp", AppHarness.text(h.content));
				Assert.False(videoShown());
			}
		}
		finally
		{
			// Deleted recursively, so the clip file goes with its folder even when a test step
			// fails.
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void LaunchLinkPlaysAtOnceWithoutSignInAndHomeStartsInItsSection()
	{
		using (AppHarness h = new AppHarness(true))
		{
			// A launch link naming a media URL plays at once while the app stays STATE_OFFLINE.
			h.start(h.server.getUrl() + "media/311");
			waitPlaying(h);
			Assert.Contains("311", AppHarness.text(h.content));
			Assert.Equal(App.STATE_OFFLINE, App.getState());
			// home=TV and then home=Radio start in those sections, each loading and showing its
			// own root.
			h.start("home=TV");
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && AppHarness.text(h.content).Contains("News channels"));
			h.start("home=Radio");
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && AppHarness.text(h.content).Contains("Talk radio"));
		}
	}

	[Fact]
	public void AnAudioClipPlaysInTheClipPlayer()
	{
		using (AppHarness h = start())
		{
			// Opening an item of type 1 straight through actionHandler still lands in
			// ViewPlayerClip.
			App.actionHandler(App.ACTION_OPEN, new JSONObject("{id: \"311\", name: \"Interview\", type: 1, url: \"" + h.server.getUrl() + "media/311\"}"));
			h.frames(3);
			waitPlaying(h);
			Assert.IsType<ViewPlayerClip>(h.content);
		}
	}

	// Rules the players rest on.

	[Fact]
	public void CancelOnThePauseDialogDropsTheSavedPositionSoNothingIsOfferedNextStart()
	{
		using (AppHarness h = start())
		{
			open(h, 2, "Morning headlines");
			h.key(Keys.Return);
			waitPlaying(h);
			App.mediaPlayer.setMediaTime(5000000L);
			h.frames(2);
			h.key(Keys.F3);
			// The playing object is kept so that its savedMediaTime can be read after the dialog
			// closes.
			JSONObject playing = App.viewNowPlaying.getContentPlaying();
			Assert.True(playing.optLong("savedMediaTime") > 0);
			// Right and Return choose Cancel, which removes savedMediaTime from that object;
			// optLong then falls back to -1.
			h.key(Keys.Right);
			h.key(Keys.Return);
			Assert.Equal(-1L, playing.optLong("savedMediaTime", -1));
			Assert.IsType<ViewMedia>(h.content);
			h.start(null, true);
			h.waitFor(() => App.getState() == App.STATE_LOAD_SUCCESS && h.content is ViewMedia);
			h.frames(3);
			// With no saved position, the next start offers no Resume.
			Assert.DoesNotContain("Resume", AppHarness.text(h.dialog));
		}
	}

	[Fact]
	public void VideoComponentMapsPlayStatesAndSeeksStayWithinTheClip()
	{
		string file = Path.GetTempFileName();
		File.WriteAllBytes(file, new byte[160000]); // 10 s at the stand-in's rate
		// With a null listener, the component reports only through its state.
		VideoComponent vc = new VideoComponent(null, 0, 0, 176, 144);
		vc.play(file, true);
		Assert.Equal(400, vc.getState());
		vc.pause();
		Assert.Equal(300, vc.getState());
		// Seeks clamp to the clip: 60 s gives the 10 s duration, and -1 s gives 0.
		Assert.Equal(10000000L, vc.setMediaTime(60000000L));
		Assert.Equal(0L, vc.setMediaTime(-1000000L));
		vc.stop();
		Assert.Equal(1000, vc.getState());
		// play() with no argument restarts the stopped clip.
		vc.play();
		Assert.Equal(400, vc.getState());
		vc.close();
		Assert.True(vc.isClosed());
		File.Delete(file);
		// The first argument bounds forward seeks. From 19 s of 20, three frames forward stop at
		// 20 s, and from 1 s backward they stop at 0. From 0 with a long bound, three frames move
		// 11 s.
		Assert.Equal(20000000L, ViewPlayerClip.calculateNewMediaTime(20000000L, 19000000L, 3, true));
		Assert.Equal(0L, ViewPlayerClip.calculateNewMediaTime(20000000L, 1000000L, 3, false));
		Assert.Equal(11000000L, ViewPlayerClip.calculateNewMediaTime(600000000L, 0L, 3, true));
		// Past five frames far from both ends, each extra frame jumps one fast step.
		Assert.Equal(195000000L, ViewPlayerClip.calculateNewMediaTime(600000000L, 0L, 8, true));
	}

	[Fact]
	public void MsToStringShowsMicrosecondsAsMinutesAndSeconds()
	{
		MethodInfo msToString = typeof(ViewPlayer).GetMethod("msToString", BindingFlags.NonPublic | BindingFlags.Static);
		// Times are microseconds and are truncated: 125 s shows 02:05, and 59.999999 s shows
		// 00:59. Minutes do not roll into hours, so 3661 s shows 61:01.
		Assert.Equal("02:05", msToString.Invoke(null, new object[] { 125000000L }));
		Assert.Equal("00:59", msToString.Invoke(null, new object[] { 59999999L }));
		Assert.Equal("61:01", msToString.Invoke(null, new object[] { 3661000000L }));
	}
}
