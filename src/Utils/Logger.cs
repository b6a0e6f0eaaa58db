/*
 * Static logging and profiling hub. Log, BeginSample and EndSample raise events that outside code
 * subscribes to, and TimeLog measures intervals on a shared stopwatch. Nothing is written here,
 * and with no subscribers each call does nothing. Log and TimeLog carry Conditional("DEBUG"), so
 * calls to them, arguments included, vanish from builds compiled without DEBUG.
 */
using System;
using System.Diagnostics;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Core.Utils
{
    public class LogEventArgs : EventArgs
    {
        public string message;
        public LogLevel level;
        public LogEventArgs(string message, LogLevel level)
        {
            this.message = message;
            this.level = level;
        }

    }

    public static class Logger
    {
		public static Stopwatch _stopwatch;
		private static long _lastTimelog;
        /// <summary>
        /// Runs on first use of Logger, so elapsed times count from then.
        /// </summary>
        static Logger()
		{
			_stopwatch = new Stopwatch();
			_stopwatch.Start();
        }

        /// <summary>
        /// Backing delegates behind the public events; handlers are called with a null sender.
        /// </summary>
        static EventHandler<LogEventArgs> LoggingMessageInvoker;
        public static event EventHandler<LogEventArgs> BeginSampleHandler
        {
            add { BeginSampleInvoker += value; }
            remove { BeginSampleInvoker -= value; }
        }

        static EventHandler<LogEventArgs> BeginSampleInvoker;
        public static event EventHandler<LogEventArgs> EndSampleHandler
        {
            add { EndSampleInvoker += value; }
            remove { EndSampleInvoker -= value; }
        }

        static EventHandler<LogEventArgs> EndSampleInvoker;

        public static void BeginSample(string name)
        {
            if (BeginSampleInvoker != null)
                BeginSampleInvoker(null, new LogEventArgs(name, LogLevel.Error));
        }

        public static void EndSample()
        {
            if (EndSampleInvoker != null)
                EndSampleInvoker(null, new LogEventArgs("", LogLevel.Error));
        }

        public static event EventHandler<LogEventArgs> LoggingMessage
        {
            add { LoggingMessageInvoker += value; }
            remove { LoggingMessageInvoker -= value; }
        }

        [Conditional("DEBUG")]
        public static void Log(string message, LogLevel level = LogLevel.Log)
        {
            // Invoking a null delegate would throw, so the no-subscriber case is skipped here.
            if (LoggingMessageInvoker != null)
			{
				LoggingMessageInvoker(null, new LogEventArgs(message, level));
			}
		}

		public static void ResetTime ()
		{
			// Marks the current time, so the next TimeLog measures from here. Before any mark both
			// baselines are 0, which is the stopwatch start.
			_lastTimelog = _stopwatch.ElapsedMilliseconds;	
			_lastTicks = _stopwatch.ElapsedTicks;
		}

        /// <summary>
        /// Milliseconds and ticks count from the last TimeLog or ResetTime. For example, a mark at
        /// 100 ms and a call at 250 ms logs 150ms.
        /// </summary>
        [Conditional("DEBUG")]
		public static void TimeLog(string tag)
		{
			Log(string.Format("{0} took {1}ms ; {2} Ticks", tag, _stopwatch.ElapsedMilliseconds - _lastTimelog, _stopwatch.ElapsedTicks - _lastTicks), LogLevel.Log);
			_lastTimelog = _stopwatch.ElapsedMilliseconds;
			_lastTicks = _stopwatch.ElapsedTicks;
		}

		private static long _lastTicks;
	}
}
