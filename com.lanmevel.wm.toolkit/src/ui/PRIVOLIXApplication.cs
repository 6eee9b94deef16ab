/*
 * Serves as the base for an application. The constructor stores the instance and a new canvas in
 * static fields, and resolves the folder of the running assembly as the root for file paths.
 * startApp drives a state machine that runs from init through running and pause to stop. Its first
 * call runs a frame loop on the calling thread, which sleeps, pumps Windows Forms messages and
 * ticks the canvas until exitApp sets the stop state. Subclasses react through the on* hooks, and
 * the static helpers load and save images relative to the application folder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.lanmevel.wm.toolkit.ui;
using System.IO;
using System.Reflection;
using com.lanmevel.wm.toolkit;

namespace com.lanmevel.wm.toolkit.ui
{
    public class PRIVOLIXApplication
    {
        /// <summary>
        /// Both statics are set by the constructor, so each new instance replaces the ones before
        /// it; exitApp acts on whichever was created last.
        /// </summary>
        public static PRIVOLIXApplication application;

        public static PRIVOLIXCanvas canvas;

        private int state = STATE_INIT;

        private static int STATE_INIT = 0;

        private static int STATE_RUNNING = 1;

        private static int STATE_PAUSE = 2;

        private static int STATE_STOP = 3;

        public static string path;

        protected PRIVOLIXApplication()
        {
            application = this;
            canvas = new PRIVOLIXCanvas();
            // CodeBase is a URI; LocalPath turns it into a file path and GetDirectoryName drops
            // the file name. The result has no trailing separator, so paths given to the helpers
            // below must begin with one.
            path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

        public void Start()
        {
            canvas.Show();
        } 
        
        /// <summary>
        /// A call while running or stopped does nothing; a call while paused resumes instead of
        /// starting a second loop.
        /// </summary>
        protected internal void startApp()
        {
            if (state == STATE_INIT)
            {
                state = STATE_RUNNING;
                onStartApp();

                // Fixed-step loop that runs on the calling thread until exitApp sets STATE_STOP.
                // minSleepTime is the shortest sleep in milliseconds; extraTime is how long the
                // previous Sleep overran.
                int sleepTime = 0;
                int minSleepTime = 20;
                int extraTime = 0;
                long startTickCountTime = Environment.TickCount;
                long endTickCountTime = startTickCountTime;
                while (state != STATE_STOP)
                {

                    startTickCountTime = Environment.TickCount;
                    // endTickCountTime is taken right after the previous sleep, so timeSpan is the
                    // time the last DoEvents and tick took.
                    int timeSpan = (int)(startTickCountTime - endTickCountTime);

                    int interval = PRIVOLIXCanvas.frameInterval - timeSpan;
                    // Example: frameInterval 50, timeSpan 10 and extraTime 5 give interval 40;
                    // since 40 > 25, the sleep is 35. An interval of 20 or less falls back to the
                    // 20 ms minimum.
                    if (interval > extraTime + minSleepTime)
                    {
                        sleepTime = interval - extraTime;
                    }
                    else
                    {
                        sleepTime = minSleepTime;
                    }

                    System.Threading.Thread.Sleep(sleepTime);
                    // The amount by which Sleep overran the request is taken off the next sleep.
                    extraTime = (int)(Environment.TickCount - startTickCountTime - sleepTime);
                    endTickCountTime = Environment.TickCount;
                    Application.DoEvents();

                    // While paused, messages are still pumped but the canvas is not ticked.
                    if (state == STATE_RUNNING)
                    {
                        canvas.TickHandler(null, null);
                    }
                }
                // Under Mono, Application.Exit from exitApp does not end Application.Run's loop
                // (called on a request's worker thread, or after the form is gone): end the process.
                Environment.Exit(0);
            }
            else if (state == STATE_PAUSE)
            {
                state = STATE_RUNNING;
                onRestartApp();
            }
        } 
        
        protected internal void pauseApp()
        {
            // Pausing before the app has started exits it.
            if (state == STATE_INIT)
            {
                exitApp();
            }
            else if (state == STATE_RUNNING)
            {
                onPauseApp();
                state = STATE_PAUSE;
            }
        } 
        
        public static void exitApp()
        {
            // The canvas is disposed before onExitApp runs, so the hook cannot rely on it. The
            // loop sees STATE_STOP only after its current iteration.
            canvas.dispose();

            application.onExitApp();
            application.state = STATE_STOP;
            Application.Exit();
        }

        public virtual void onStartApp()
        { }

        protected virtual void onRestartApp()
        { }

        protected virtual void onPauseApp()
        { }

        protected virtual void onExitApp()
        { }

        protected internal virtual void onSizeChange(int width, int height)
        {
        }

        public static Bitmap loadImage(String path)
        {
            return new Bitmap(PRIVOLIXApplication.path + path);
        }

        public static PNGImage loadIImage(String path)
        {
            return new PNGImage(PRIVOLIXApplication.path + path);
        }

        public static void saveIImage(String path, byte[] buffer)
        {
            string dirs = PRIVOLIXApplication.path + path;
            // Keeps everything before the last '/'. For example, a root of C:\app and "/img/a.png"
            // give "C:\app/img".
            dirs = dirs.Substring(0, dirs.LastIndexOf('/'));
            if (!Directory.Exists(dirs))
            {
                Directory.CreateDirectory(dirs);
            } 
            // Missing directories are created first, so the FileStream does not fail on them. A
            // file already there is replaced whole.
            BinaryWriter writer = new BinaryWriter(new FileStream(PRIVOLIXApplication.path + path, FileMode.Create));
            writer.Write(buffer,0, buffer.Length);
            writer.Close();
        }
    }
}
