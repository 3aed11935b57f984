/*
 * Process-wide tracing through one shared instance that creates a named TraceSource on first
 * request and caches it. Static helpers write to a source by name, adding the thread id, a
 * message, caller arguments, the calling assembly's full name or the time since the last timed
 * entry, using formats decoded on every call.
 */
namespace Tracing
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;
    using Disposal2;

    public class TraceLogger : DisposableBase
    {
        private static TraceLogger instance = new TraceLogger();
        /// <summary>
        /// Shared by every LogElapsed call; MinValue means no timed entry has been made yet.
        /// </summary>
        private static DateTime lastLogTime = DateTime.MinValue;
        /// <summary>
        /// Keyed by source name and guarded by a lock in GetTraceSource.
        /// </summary>
        private Dictionary<string, TraceSource> traceSources = new Dictionary<string, TraceSource>();

        public TraceLogger()
        {
        }

        public static TraceLogger Instance
        {
            get { return instance; }
        }

        public static void LogEvent(string sourceName, TraceEventType eventType, int id)
        {
            // The empty catch discards any failure, so this helper never throws into its caller.
            try
            {
                TraceSource source = Instance.GetTraceSource(sourceName);
                string format = NativeLoader.DecodeBase64Unicode("dAB7ADAAfQA=");
                source.TraceEvent(eventType, id, format, new object[] { Thread.CurrentThread.ManagedThreadId });
            }
            catch
            {
            }
        }

        public static void LogEventWithMessage(string sourceName, TraceEventType eventType, int id, string message)
        {
            try
            {
                TraceSource source = Instance.GetTraceSource(sourceName);
                string format = NativeLoader.DecodeBase64Unicode("dAB7ADAAfQAgADoAIAB7ADEAfQA=");
                source.TraceEvent(eventType, id, format, new object[] { Thread.CurrentThread.ManagedThreadId, message });
            }
            catch
            {
            }
        }

        public static void LogEventWithArgs(string sourceName, TraceEventType eventType, int id, string message, params object[] args)
        {
            try
            {
                // The number put into the format is args.Length before the resize, which is also
                // the index where the thread id is stored: with two args the text gets 2 and the
                // thread id lands in args[2].
                string format = NativeLoader.DecodeBase64Unicode("dAB7AA==") + args.Length.ToString() + NativeLoader.DecodeBase64Unicode("fQAgADoAIAA=") + message;
                // Array.Resize allocates a new array and repoints the parameter, so the caller's
                // array is not modified.
                Array.Resize<object>(ref args, args.Length + 1);
                args[args.Length - 1] = Thread.CurrentThread.ManagedThreadId;
                Instance.GetTraceSource(sourceName).TraceEvent(eventType, id, format, args);
            }
            catch
            {
            }
        }

        public static void LogAssemblyEvent(string sourceName, int id)
        {
            try
            {
                // Returns the assembly of the method that called LogAssemblyEvent, not this
                // class's assembly.
                Assembly callingAssembly = Assembly.GetCallingAssembly();
                TraceSource source = Instance.GetTraceSource(sourceName);
                string format = NativeLoader.DecodeBase64Unicode("QQBzAHMAZQBtAGIAbAB5AC4ARgB1AGwAbABOAGEAbQBlADoAIAB7ADAAfQA=");
                source.TraceEvent(TraceEventType.Information, id, format, new object[] { callingAssembly.FullName });
            }
            catch
            {
            }
        }

        public static void LogElapsed(string sourceName, int id, string message, params object[] args)
        {
            if (lastLogTime == DateTime.MinValue)
            {
                lastLogTime = DateTime.Now;
            }

            // Measured from the previous LogElapsed or ResetTimer: calls at 0 ms and 250 ms report
            // 0 and 250, because the first call sets the start time itself. This formatting runs
            // outside any try block.
            TimeSpan elapsed = DateTime.Now - lastLogTime;
            string elapsedText = string.Format(NativeLoader.DecodeBase64Unicode("OgAgAHsAMAB9AA=="), elapsed.TotalMilliseconds);
            LogEventWithArgs(sourceName, TraceEventType.Information, id, message + elapsedText, args);
            lastLogTime = DateTime.Now;
        }

        public static void ResetTimer()
        {
            lastLogTime = DateTime.Now;
        }

        public static void FlushAll()
        {
            try
            {
                // An exception from one source ends the loop and is discarded.
                foreach (TraceSource source in Instance.traceSources.Values)
                {
                    source.Flush();
                }
            }
            catch
            {
            }
        }

        internal TraceSource GetTraceSource(string name)
        {
            this.ThrowIfDisposed();

            lock (this.traceSources)
            {
                if (!this.traceSources.ContainsKey(name))
                {
                    // New sources start at SourceLevels.Off, so they emit nothing unless
                    // configuration for that source name sets a level.
                    this.traceSources.Add(name, new TraceSource(name, SourceLevels.Off));
                }

                return this.traceSources[name];
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                // Sources are closed only when disposing and not already IsDisposed, before the
                // base cleanup runs.
                if (disposing)
                {
                    foreach (TraceSource source in this.traceSources.Values)
                    {
                        source.Close();
                    }
                }
            }

            base.Dispose(disposing);
        }
    }
}
