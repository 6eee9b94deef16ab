/*
 * Unit tests for the toolkit's reply decoder, the user agent's shared response cache and request
 * threads, image saving, scrolling and text visibility. The test class is itself the
 * PRIVOLIXActionListener for requests. onActionResponse records the bytes, the failure and the
 * calling thread, and the tests reset and check these after Join and Application.DoEvents.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using com.lanmevel.wm.server;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.toolkit.util;
using Xunit;

public class ToolkitTests : PRIVOLIXActionListener
{
	private byte[] response;
	private object failure;
	private Thread repliedOn;

	public void onActionResponse(int action, byte[] response, object paramUserDefined, object failedReason)
	{
		this.response = response;
		this.failure = failedReason;
		// Recording the thread shows whether the callback ran on the worker or on the thread that
		// pumps messages.
		repliedOn = Thread.CurrentThread;
	}

	[Fact]
	public void DataDecoderReadsTaggedRepliesAndRejectsAMissingTag()
	{
		string reply = "<status>1</status><obj><fd>7</fd><fd>News</fd></obj><obj><fd>8</fd><fd></fd></obj>";
		Assert.Equal(DataDecoder.SUCCESS, DataDecoder.getStatus(reply));
		string[] objects = DataDecoder.getObjects(reply);
		Assert.Equal(2, objects.Length);
		Assert.Equal(new string[] { "7", "News" }, DataDecoder.getFields(objects[0]));
		Assert.Equal(new string[] { "8", "" }, DataDecoder.getFields(objects[1]));
		// Each malformed input must throw exactly Exception: a reply with no obj element, one with
		// no status tag, and fields followed by stray text.
		Assert.Throws<Exception>(() => DataDecoder.getObjects("<status>2</status>"));
		Assert.Throws<Exception>(() => DataDecoder.getStatus("<obj></obj>"));
		Assert.Throws<Exception>(() => DataDecoder.getFields("<fd>a</fd>b"));
	}

	[Fact]
	public void ResponseCacheHitsWrapsAroundAndEvictsTheOldest()
	{
		// Only the shared 100-byte cache matters here; the agent itself is never used. Worked
		// trace: a fills bytes 0 to 59, and b writes 40 bytes at 60 to 99 and 20 more at 0 to 19.
		new PRIVOLIXUserAgent("cache", 100, null, PRIVOLIXUserAgent.GET);
		byte[] a = bytes(60, 1), b = bytes(60, 2);
		PRIVOLIXUserAgent.cacheResponse("a", a);
		Assert.Equal(a, PRIVOLIXUserAgent.readFromCache("a"));
		// b does not fit beside a: a is evicted and b wraps from byte 60 round to byte 19.
		PRIVOLIXUserAgent.cacheResponse("b", b);
		Assert.Null(PRIVOLIXUserAgent.readFromCache("a"));
		Assert.Equal(b, PRIVOLIXUserAgent.readFromCache("b"));
		// At 101 bytes the entry is larger than the whole cache, so nothing is stored.
		PRIVOLIXUserAgent.cacheResponse("big", bytes(101, 3));
		Assert.Null(PRIVOLIXUserAgent.readFromCache("big"));
	}

	[Fact]
	public void RequestsRunOnAThreadRepliesComeOnTheCanvasThreadAndACachedOneIsAnsweredAtOnce()
	{
		ContentServer server = new ContentServer(0, Path.Combine(AppHarness.dir, "catalogue.json"));
		server.start();
		try
		{
			PRIVOLIXApplication.canvas = new PRIVOLIXCanvas();
			// Reading Handle forces the window handle to exist, which the agent needs to post
			// replies back to this thread.
			Assert.NotEqual(IntPtr.Zero, PRIVOLIXApplication.canvas.Handle);
			PRIVOLIXUserAgent agent = new PRIVOLIXUserAgent("agent", 64 * 1024, server.getUrl(), PRIVOLIXUserAgent.GET);
			string request = "app?action=107&subscriberId=null";
			Thread thread = agent.actionRequest(this, true, 107, request, null, 5000);
			Assert.NotNull(thread);
			thread.Join();
			// After the worker ends, the reply is still queued; DoEvents delivers it on the test
			// thread.
			Assert.Null(repliedOn);
			Application.DoEvents();
			Assert.Same(Thread.CurrentThread, repliedOn);
			Assert.Null(failure);
			Assert.Contains("helpTexts_en", Encoding.ASCII.GetString(response));
			response = null;
			// A repeat request with caching on returns no thread, and the callback has already run
			// from the cache.
			Assert.Null(agent.actionRequest(this, true, 107, request, null, 5000));
			Assert.Contains("helpTexts_en", Encoding.ASCII.GetString(response));
			// The form without a timeout waits for the reply.
			response = null;
			agent.actionRequest(this, false, 107, request, null).Join();
			Application.DoEvents();
			Assert.Null(failure);
			Assert.Contains("helpTexts_en", Encoding.ASCII.GetString(response));
			server.stop();
			// With the server stopped, this request gets no response, and the failure reason is an
			// exception.
			agent.actionRequest(this, false, 107, request, null, 5000).Join();
			Application.DoEvents();
			Assert.Null(response);
			Assert.IsAssignableFrom<Exception>(failure);
		}
		finally
		{
			server.stop();
		}
	}

	[Fact]
	public void APostRequestSendsItsParametersAsTheBody()
	{
		// Binding port 0 and releasing it finds a free port, because HttpListener needs an
		// explicit port in its prefix.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		string body = null;
		Thread serving = new Thread(() => {
			HttpListenerContext c = server.GetContext();
			body = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
			c.Response.Close();
		});
		serving.Start();
		try
		{
			PRIVOLIXApplication.canvas = new PRIVOLIXCanvas();
			Assert.NotEqual(IntPtr.Zero, PRIVOLIXApplication.canvas.Handle);
			new PRIVOLIXUserAgent("post", 0, url, PRIVOLIXUserAgent.POST).actionRequest(this, false, 8, "app?action=8&searchQuery=news", null, 5000).Join();
			// Joining the serving thread makes sure body is written before it is compared.
			serving.Join();
			// The part after '?' is sent as the body, not in the URL.
			Assert.Equal("POST /app action=8&searchQuery=news", body);
		}
		finally
		{
			server.Close();
		}
	}

	[Fact]
	public void SavingAnImageOverALongerFileLeavesOnlyTheNewBytes()
	{
		// path is static, so it is restored in finally for the other tests.
		string path = PRIVOLIXApplication.path;
		PRIVOLIXApplication.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		try
		{
			PRIVOLIXApplication.saveIImage("/cache/4-1", bytes(10, 1));
			PRIVOLIXApplication.saveIImage("/cache/4-1", bytes(3, 7));
			// The second, shorter save must truncate the file: 10 bytes then 3 leave exactly {7,
			// 8, 9}.
			Assert.Equal(bytes(3, 7), File.ReadAllBytes(PRIVOLIXApplication.path + "/cache/4-1"));
			Directory.Delete(PRIVOLIXApplication.path, true);
		}
		finally
		{
			PRIVOLIXApplication.path = path;
		}
	}

	/// <summary>
	/// This component takes every press, so a tap over it belongs to the child.
	/// </summary>
	private class Pressable : Component
	{
		public Pressable(int x, int y, int width, int height) : base(x, y, width, height) {}
		public override bool onPointerPressed(int px, int py) { return true; }
	}

	[Fact]
	public void AScrollViewFlicksOnlyForItsOwnDrag()
	{
		ScrollView sv = new ScrollView(100, 100);
		sv.addSubview(new Pressable(0, 0, 100, 40));
		sv.addSubview(new Component(0, 40, 100, 300));
		// A drag on the content that ends where it was last moved, then a tap that a child takes.
		sv.onPointerPressed(50, 90);
		sv.onPointerDragged(50, 80);
		sv.onPointerReleased(50, 80);
		int offset = sv.getOffsetY();
		sv.onPointerPressed(10, 10);
		sv.onPointerReleased(10, 30);
		// Ten frames give any flick time to move the offset, so an unchanged offset shows neither
		// gesture flicked.
		for (int i = 0; i < 10; i++)
		{
			sv.onNextFrame();
		}
		Assert.Equal(offset, sv.getOffsetY());
	}

	[Fact]
	public void TextShownFromItsBottomMarginHidesItsLines()
	{
		TextView tv = new TextView("a", PRIVOLIXFont.getDefaultFont());
		tv.setMargins(0, 60, 0, 0);
		tv.setHeight(tv.getLineHeight() + 60);
		typeof(TextView).GetMethod("updateVisibleStates", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(tv, new object[] { 0, tv.getLineHeight() + 40, 240, 320 });
		Assert.Equal(Component.PARTLY_VISIBLE, tv.getVisibleState());
		Assert.Equal(Component.FULLY_INVISIBLE, tv.getSubviews()[0].getVisibleState());
	}

	/// <summary>
	/// Bytes count up from value and wrap past 255, so arrays with different starts differ in
	/// content.
	/// </summary>
	private static byte[] bytes(int length, byte value)
	{
		byte[] result = new byte[length];
		for (int i = 0; i < length; i++)
		{
			result[i] = (byte)(value + i);
		}
		return result;
	}
}
