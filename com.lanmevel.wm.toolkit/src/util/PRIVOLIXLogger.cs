/*
 * Static logger that filters messages by level. Levels are ints from OFF (0) to ALL (7) and match
 * the names in logLevelStrings by position. setDebugLevel stores a level name and marks the
 * numeric level as unresolved, and the next log call looks that name up. A message at or below the
 * active level is formatted as the level name, the milliseconds since the level was resolved, the
 * managed heap size and the text, into a static builder.
 */
namespace com.lanmevel.wm.toolkit.util
{
    using System;
    using System.Text;

    public class PRIVOLIXLogger
    {
        private static string[] logLevelStrings = {"OFF", "SEVERE", "WARNING", "INFO", "FINE", "FINER", "FINEST", "ALL"};
        internal static long logStartTime = 0;
        internal static int logIndent = 0;

        /// <summary>
        /// Marks that logLevel must be recomputed from debugLevel. It lies outside 0..7, so no real
        /// level matches it.
        /// </summary>
        private static int UNINITIALIZED = -1;

        public static int OFF = 0;
        public static int SEVERE = 1;
        public static int WARNING = 2;
        public static int INFO = 3;
        public static int FINE = 4;
        public static int FINER = 5;
        public static int FINEST = 6;
        public static int ALL = 7;

        /// <summary>
        /// With this default and no call to setDebugLevel, the first log call resolves to level 0,
        /// so nothing above OFF passes.
        /// </summary>
        private static string debugLevel = "OFF";
        private static int logLevel = UNINITIALIZED;
        private static bool showStackTrace = false;
        /// <summary>
        /// Replaced with a new builder for each message that passes the level check.
        /// </summary>
        private static StringBuilder stringBuilder=new StringBuilder();


        public static void severe(string message)
        {
            log(SEVERE, message);
        }
        
        public static void severe(string message, Exception throwable)
        {
            log(SEVERE, message, throwable);
        }

        public static void warning(string message)
        {
            log(WARNING, message);
        }

        public static void warning(string message, Exception throwable)
        {
            log(WARNING, message, throwable);
        }

        public static void info(string message)
        {
            log(INFO, message);
        }

        public static void info(string message, Exception throwable)
        {
            log(INFO, message, throwable);
        }

        public static void fine(string message)
        {
            log(FINE, message);
        }

        public static void fine(string message, Exception throwable)
        {
            log(FINE, message, throwable);
        }

        public static void finer(string message)
        {
            log(FINER, message);
        }
        
        public static void finer(string message, Exception throwable)
        {
            log(FINER, message, throwable);
        }

        public static void finest(string message)
        {
            log(FINEST, message);
        }

        public static void finest(string message, Exception throwable)
        {
            log(FINEST, message, throwable);
        }

        public static void log(int level, string message)
        {
            log(level, message, null);
        }

        public static void log(int level, string message, Exception throwable)
        {
                // The level name is resolved on the first call after setDebugLevel. An unknown
                // name leaves level OFF, and the start time is then not reset.
                if (logLevel == UNINITIALIZED)
                {
                    logLevel = OFF;
                    for (int ii = 0; ii < logLevelStrings.Length; ++ii)
                    {
                        // CompareTo on strings is case-sensitive, so "info" does not match "INFO"
                        // and leaves the level at OFF.
                        if (logLevelStrings[ii].CompareTo(debugLevel) == 0)
                        {
                            logLevel = ii;
                            logStartTime = Environment.TickCount;
                            break;
                        }
                    }
                }

                // A message passes when its level is numerically at or below the active one. At
                // WARNING (2), SEVERE and WARNING are kept and INFO is dropped.
                if (level <= logLevel)
                {

                    stringBuilder = new StringBuilder(PRIVOLIXLogger.logLevelStrings[level]);

                    // Environment.TickCount counts milliseconds. An INFO message logged 1500 ms
                    // after resolution with 200000 bytes of managed heap reads "INFO <1500:200000>
                    // text".
                    stringBuilder.Append(" <" + (Environment.TickCount - logStartTime) + ":" + GC.GetTotalMemory(false) + "> " + message);

                    // The exception text is added only when stack traces are enabled; otherwise
                    // the exception is not used.
                    if (throwable != null && showStackTrace)
                    {
                    	stringBuilder.Append("\n[EXCEPTION] " + throwable.Message 
                                   + "\n[STACK TRACE]");
                    }
                }
        }

        /// <summary>
        /// Returns -1 between setDebugLevel and the next log call, because the level is resolved
        /// lazily.
        /// </summary>
        public static int getLogLevel()
        {
            return logLevel;
        }

        /// <summary>
        /// Also returns true while the level is unresolved (-1), not only for active levels.
        /// </summary>
        public static bool debugMode()
        {
            return logLevel != OFF;
        }

        public static string getDebugLevel()
        {
            return debugLevel;
        }

        /// <summary>
        /// The new name takes effect on the next log call, which also restarts the elapsed-time
        /// clock when the name matches a level.
        /// </summary>
        public static void setDebugLevel(string debugLevel)
        {
            PRIVOLIXLogger.debugLevel = debugLevel;
            logLevel = UNINITIALIZED;
        }

        public static bool isShowStackTrace()
        {
            return showStackTrace;
        }

        public static void setShowStackTrace(bool showStackTrace)
        {
            PRIVOLIXLogger.showStackTrace = showStackTrace;
        }

    }
}
