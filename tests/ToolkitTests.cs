using System;
using System.IO;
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
		Assert.Throws<Exception>(() => DataDecoder.getObjects("<status>2</status>"));
		Assert.Throws<Exception>(() => DataDecoder.getStatus("<obj></obj>"));
		Assert.Throws<Exception>(() => DataDecoder.getFields("<fd>a</fd>b"));
	}

	[Fact]
	public void ResponseCacheHitsWrapsAroundAndEvictsTheOldest()
	{
		new PRIVOLIXUserAgent("cache", 100, null, PRIVOLIXUserAgent.GET);
		byte[] a = bytes(60, 1), b = bytes(60, 2);
		PRIVOLIXUserAgent.cacheResponse("a", a);
		Assert.Equal(a, PRIVOLIXUserAgent.readFromCache("a"));
		// b does not fit beside a: a is evicted and b wraps from byte 60 round to byte 19.
		PRIVOLIXUserAgent.cacheResponse("b", b);
		Assert.Null(PRIVOLIXUserAgent.readFromCache("a"));
		Assert.Equal(b, PRIVOLIXUserAgent.readFromCache("b"));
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
			Assert.NotEqual(IntPtr.Zero, PRIVOLIXApplication.canvas.Handle);
			PRIVOLIXUserAgent agent = new PRIVOLIXUserAgent("agent", 64 * 1024, server.getUrl(), PRIVOLIXUserAgent.GET);
			string request = "app?action=107&subscriberId=null";
			Thread thread = agent.actionRequest(this, true, 107, request, null, 5000);
			Assert.NotNull(thread);
			thread.Join();
			Assert.Null(repliedOn);
			Application.DoEvents();
			Assert.Same(Thread.CurrentThread, repliedOn);
			Assert.Null(failure);
			Assert.Contains("helpTexts_en", Encoding.ASCII.GetString(response));
			response = null;
			Assert.Null(agent.actionRequest(this, true, 107, request, null, 5000));
			Assert.Contains("helpTexts_en", Encoding.ASCII.GetString(response));
			server.stop();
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
