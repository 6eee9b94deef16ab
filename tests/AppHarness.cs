using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Application = System.Windows.Forms.Application;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.server;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.toolkit.util;
using Xunit;

// The app keeps its state in statics, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app in this process as Program.Main joins it: a new App whose canvas, on its first
/// focus, sets the app running and calls onStartApp (here without the endless frame loop, whose
/// ticks the test gives with frames()). Keys go through the canvas's own key handler. The
/// content-server stand-in runs on a free loopback port, or is absent.
/// </summary>
public class AppHarness : IDisposable
{
    public static readonly string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
    public ContentServer server;
    public App app;

    public AppHarness(bool withServer, params string[] serverOptions)
    {
        if (withServer)
        {
            server = new ContentServer(0, Path.Combine(dir, "catalogue.json"), serverOptions);
            server.start();
        }
    }

    /// <summary>
    /// Starts the app with a fresh cache (unless keepCache) and the given extra properties.
    /// </summary>
    public void start(string launchArgument = null, bool keepCache = false, params string[] properties)
    {
        Directory.CreateDirectory(dir + "cache");
        if (!keepCache)
        {
            foreach (string file in Directory.GetFiles(dir + "cache"))
            {
                File.Delete(file);
            }
        }
        List<string> lines = new List<string>();
        foreach (string line in File.ReadAllLines(Path.GetFullPath(Path.Combine(dir, "../../../../com.lanmevel.wm/res/application.properties"))))
        {
            lines.Add(line.StartsWith("Server-Url:") ? "Server-Url: " + (server != null ? server.getUrl() : "http://127.0.0.1:9/") : line);
        }
        lines.AddRange(properties);
        File.WriteAllLines(dir + "res/application.properties", lines);

        App.mugletUrl = launchArgument;
        App.viewNowPlaying = null;
        App.categoryToPlay = null;
        // Statics that start false once per process on the device.
        App.allowNoDataPlan = false;
        App.appDataLoadFromFile = false;
        typeof(App).GetField("cacheLoadSuccess", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        handOnReplies();
        app = new App();
        typeof(PRIVOLIXApplication).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, 1);
        // Replies come on the canvas's thread, as under Application.Run: its window must exist.
        Assert.NotEqual(IntPtr.Zero, canvas.Handle);
        app.onStartApp();
    }

    public PRIVOLIXCanvas canvas { get { return PRIVOLIXApplication.canvas; } }

    public View content { get { return canvas.getContent(); } }

    /// <summary>
    /// The dialog layer when it is showing, else null.
    /// </summary>
    public View dialog { get { View d = canvas.getDialog(); return d != null && d.isVisible() ? d : null; } }

    /// <summary>
    /// Presses and releases a key as the canvas gets it from the keyboard, then runs frames.
    /// </summary>
    public void key(Keys key, int frameCount = 1)
    {
        call("keyDown", this, new KeyEventArgs(key));
        call("keyReleased", this, new KeyEventArgs(key));
        frames(frameCount);
    }

    /// <summary>
    /// Holds a key down for the given number of frames, then releases it.
    /// </summary>
    public void hold(Keys key, int count)
    {
        call("keyDown", this, new KeyEventArgs(key));
        frames(count);
        call("keyReleased", this, new KeyEventArgs(key));
        frames(1);
    }

    /// <summary>
    /// Taps the screen at (x, y) as the canvas gets it from the pointer.
    /// </summary>
    public void tap(int x, int y)
    {
        foreach (string method in new string[] { "OnMouseDown", "OnMouseUp" })
        {
            typeof(PRIVOLIXCanvas).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(MouseEventArgs) }, null)
                .Invoke(canvas, new object[] { this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
        frames(1);
    }

    public void frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Application.DoEvents();
            call("TickHandler", null, null);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds (server replies come as the canvas pumps its messages).
    /// </summary>
    public void waitFor(Func<bool> condition, int timeoutMs = 15000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            frames(1);
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Every text a view shows: labels, button captions, list item names, in the view's own
    /// components (subviews and the parts it holds in fields).
    /// </summary>
    public static string text(Component c)
    {
        return text(c, new HashSet<Component>());
    }

    private static string text(Component c, HashSet<Component> seen)
    {
        if (c == null || !seen.Add(c))
        {
            return "";
        }
        string result = "";
        for (Type t = c.GetType(); t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (f.Name == "text" && f.FieldType == typeof(string))
                {
                    result += f.GetValue(c) + "|";
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.Name != "parent")
                {
                    result += text((Component)f.GetValue(c), seen);
                }
            }
        }
        if (c is View)
        {
            foreach (Component sub in ((View)c).getSubviews())
            {
                result += text(sub, seen);
            }
        }
        return result;
    }

    private void call(string method, object sender, EventArgs e)
    {
        typeof(PRIVOLIXCanvas).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(canvas, new object[] { sender, e });
    }

    /// <summary>
    /// Hands on the replies still coming to the app started last, so they reach it and not the
    /// next one.
    /// </summary>
    private static void handOnReplies()
    {
        IList working = (IList)typeof(PRIVOLIXUserAgent).GetField("workingThreads", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        DateTime end = DateTime.Now.AddSeconds(10);
        while (working.Count > 0 && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    public void Dispose()
    {
        if (App.viewNowPlaying != null)
        {
            App.closePlayer();
        }
        handOnReplies();
        if (server != null)
        {
            server.stop();
        }
    }
}
