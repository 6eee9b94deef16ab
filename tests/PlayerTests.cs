/*
 * Plays media through VideoComponent against a local HttpListener and temporary files. The test
 * class itself is the PlayerListener, so each event name is appended to events and last() reads
 * the newest. The constructor picks a free loopback port and starts the listener, with a
 * background thread answering requests. Dispose closes the listener, which makes GetContext throw,
 * and the catch ends the thread. Tests check event order, duration, pause and seek, placement
 * inside a View, the error for a missing URL and a clip ending by itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using com.lanmevel.wm.toolkit.ui;
using Xunit;

/// <summary>
/// VideoComponent playing a URL through Player and the Windows Media Player stand-in.
/// </summary>
public class PlayerTests : PlayerListener, IDisposable
{
	private List<string> events = new List<string>();
	private HttpListener server = new HttpListener();
	private string url;

	public PlayerTests()
	{
		// Binding port 0 lets the system choose a free port. The TcpListener stops again so that
		// HttpListener can take that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		server.Prefixes.Add(url);
		server.Start();
		// Serves /clip as 10 s of media; anything else is not found.
		new Thread(() => {
			try {
				while (true) {
					HttpListenerContext c = server.GetContext();
					if (c.Request.Url.AbsolutePath == "/clip")
						c.Response.Headers.Add("X-Content-Duration", "10");
					else
						c.Response.StatusCode = 404;
					c.Response.Close();
				}
			} catch (Exception) {}
		}) { IsBackground = true }.Start();
	}

	public void Dispose() { server.Close(); }

	/// <summary>
	/// xUnit builds a new instance per test, so events starts empty in each.
	/// </summary>
	public void playerUpdate(Player player, string s, object obj) { events.Add(s); }

	private string last() { return events[events.Count - 1]; }

	[Fact]
	public void PlaysPausesAndSeeks()
	{
		VideoComponent vc = new VideoComponent(this, 0, 0, 176, 144);
		vc.play(url + "clip", true);
		// Opening a URL reports buffering and then started, in that order and nothing else.
		Assert.Equal(new[] { "PlayerListener.BUFFERING_STARTED", "PlayerListener.STARTED" }, events);
		Assert.Equal(10000000L, vc.getDuration());
		Thread.Sleep(100);
		// After 100 ms, media time has advanced at least 0.1 s, so playback runs in real time.
		Assert.True(vc.getMediaTime() >= 100000L);
		vc.pause();
		Assert.Equal("PlayerListener.PAUSED", last());
		// A seek while paused returns the time set, and the time stays put over 50 ms because the
		// clip is paused.
		Assert.Equal(4000000L, vc.setMediaTime(4000000L));
		Thread.Sleep(50);
		Assert.Equal(4000000L, vc.getMediaTime());
		// The state a network player enters while it buffers (wmppsBuffering).
		vc.playerUpdate(vc.getPlayer(), new _WMPOCXEvents_PlayStateChangeEvent(6));
		// The raw play state 6 is passed on to the listener as BUFFERING_STARTED.
		Assert.Equal("PlayerListener.BUFFERING_STARTED", last());
		vc.close();
	}

	[Fact]
	public void TheVideoFollowsItsComponentOnTheScreenInsideAContainer()
	{
		com.lanmevel.wm.toolkit.ui.View box = new com.lanmevel.wm.toolkit.ui.View(10, 20, 200, 200);
		VideoComponent vc = new VideoComponent(this, 0, 0, 176, 144);
		box.addSubview(vc);
		vc.play(url + "clip", true);
		vc.setLocation(5, 6);
		// The player control sits at the View's origin plus the component's location: (10 + 5, 20
		// + 6).
		Assert.Equal(new System.Drawing.Point(15, 26), vc.getPlayer().Location);
		vc.close();
	}

	[Fact]
	public void UnopenableUrlGivesError()
	{
		new VideoComponent(this, 0, 0, 176, 144).play(url + "missing", true);
		// The server answers 404, and ERROR is the last event.
		Assert.Equal("PlayerListener.ERROR", last());
	}

	[Fact]
	public void ClipEndsByItself()
	{
		string file = Path.GetTempFileName();
		File.WriteAllBytes(file, new byte[1600]); // 0.1 s at the stand-in's 16000 bytes/s
		// Mono starts a WinForms timer only on a thread that already has a message queue.
		Application.DoEvents();
		VideoComponent vc = new VideoComponent(this, 0, 0, 176, 144);
		vc.play(file, true);
		Assert.Equal("PlayerListener.STARTED", last());
		DateTime until = DateTime.Now.AddSeconds(5);
		// Pumps WinForms messages so the end timer can fire, giving up after 5 s.
		while (last() != "PlayerListener.END_OF_MEDIA" && DateTime.Now < until) {
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Assert.Equal("PlayerListener.END_OF_MEDIA", last());
		File.Delete(file);
	}
}
