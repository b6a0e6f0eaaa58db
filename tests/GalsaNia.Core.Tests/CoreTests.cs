/*
 * xUnit tests for the core library. They cover messages, the service locator, the logger, web
 * error logging, enum parsing, the collection and math extensions, and exception formatting. Tests
 * that look at log output subscribe to Logger's static event through LogCapture, which
 * unsubscribes in a finally block. Together with serial test runs, this means each test sees only
 * the log lines it raised itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using Xunit;

// Logger and ServiceLocator are static: tests that use them must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalsaNia.Core.Tests
{
    /// <summary>
    /// A flags enum, so the converter can be checked on combined names. None is the zero value that
    /// failed conversions fall back to.
    /// </summary>
    [Flags]
    public enum Color
    {
        None = 0,
        Red = 1,
        Green = 2
    }

    /// <summary>
    /// Collects every log event raised while action runs and returns them in order.
    /// </summary>
    internal static class LogCapture
    {
        public static List<LogEventArgs> Of(Action action)
        {
            var logged = new List<LogEventArgs>();
            EventHandler<LogEventArgs> handler = (sender, e) => logged.Add(e);
            Logger.LoggingMessage += handler;
            try
            {
                action();
            }
            finally
            {
                // Removing the handler in finally keeps it off the static event even when action
                // throws.
                Logger.LoggingMessage -= handler;
            }
            return logged;
        }
    }

    public class CoreTests
    {
        /// <summary>
        /// Expected text is built and split with the platform line ending, so the same checks hold
        /// on Windows and Unix.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        private class Locator : IServiceLocator
        {
        }

        private class Client
        {
            /// <summary>
            /// Gives the reflection lookup in ServiceLocatorIsSetOnce a property to read the
            /// service name from.
            /// </summary>
            [ServiceDependency("audio")]
            public object Audio { get; set; }
        }

        [Fact]
        public void MessagesCarrySenderEntitiesLayerAndCells()
        {
            var sender = new object();
            var entity = new GameEntity();
            var entities = new[] { entity };
            var cells = new[] { new Cell(1, 2) };

            // Each message keeps the very array it is given, so Assert.Same checks reference
            // identity rather than equal contents.
            var added = new EntitiesAddedMessage(sender, entities, "units");
            Assert.Same(sender, added.Sender);
            Assert.Same(entities, added.Entities);
            Assert.Equal("units", added.Layer);
            Assert.Same(entities, new EntitiesRemovedMessage(sender, entities).Entities);
            var moved = new EntityMovedMessage(sender, entity, new Cell(1, 2), new Cell(3, 4), cells);
            Assert.Same(entity, moved.Entity);
            Assert.Equal(2, moved.Old.Y);
            Assert.Equal(3, moved.New.X);
            Assert.Same(cells, moved.OldOccupiedCells);
            Assert.Same(cells, new EntityRotatedMessage(sender, entity, cells).OldOccupiedCells);
            Assert.Same(cells, new EntityDeformedMessage(sender, entity, cells).OldOccupiedCells);
            Assert.Same(entity, new EntityStateChangedMessage(sender, entity).Entity);
            // The message puts the type's full name and the reason on either side of a colon.
            Assert.Equal("Unable to add subscription for System.String : duplicate",
                         new MessengerSubscriptionException(typeof(string), "duplicate").Message);
        }

        [Fact]
        public void ServiceLocatorIsSetOnce()
        {
            // This holds only if no earlier test in the process has set the static instance,
            // because it cannot be set twice.
            Assert.Null(ServiceLocator.Instance);
            var locator = new Locator();
            ServiceLocator.Instance = locator;
            Assert.Same(locator, ServiceLocator.Instance);
            // A second set throws, even with the same locator.
            Assert.Throws<Exception>(() => ServiceLocator.Instance = locator);

            // Single fails if the property carries no attribute of this kind or more than one.
            var dependency = (ServiceDependency) typeof(Client).GetProperty("Audio").GetCustomAttributes(typeof(ServiceDependency), false).Single();
            Assert.Equal("audio", dependency.serviceName);
        }

        [Fact]
        public void LoggerReachesItsHandlers()
        {
            var samples = new List<string>();
            EventHandler<LogEventArgs> begin = (sender, e) => samples.Add("begin " + e.message);
            EventHandler<LogEventArgs> end = (sender, e) => samples.Add("end");
            Logger.BeginSampleHandler += begin;
            Logger.EndSampleHandler += end;
            List<LogEventArgs> logged;
            try
            {
                // Log lines go to LoggingMessage and samples go to the begin and end handlers. The
                // two assertions below check that neither kind ends up in the other list.
                logged = LogCapture.Of(() =>
                {
                    Logger.Log("hello");
                    Logger.Log("broken", LogLevel.Error);
                    Logger.BeginSample("frame");
                    Logger.EndSample();
                });
            }
            finally
            {
                Logger.BeginSampleHandler -= begin;
                Logger.EndSampleHandler -= end;
            }
            // Log without a level logs at Log level.
            Assert.Equal(new[] { "Log hello", "Error broken" }, logged.Select(e => e.level + " " + e.message));
            Assert.Equal(new[] { "begin frame", "end" }, samples);
        }

        [Fact]
        public void TimeLogCountsMillisecondsAndTicksFromResetTime()
        {
            // The first timestamp is taken outside the capture, then the test sleeps 300 ms. If
            // ResetTime did not restart the clock, "step" would report at least 300 ms.
            Logger.TimeLog("start");
            Thread.Sleep(300);
            List<LogEventArgs> logged = LogCapture.Of(() =>
            {
                Logger.ResetTime();
                Logger.TimeLog("step");
            });
            // The expected form is like "step took 0ms ; 1234 Ticks".
            Match match = Regex.Match(logged.Single().message, @"^step took (\d+)ms ; (\d+) Ticks$");
            Assert.True(match.Success);
            Assert.True(long.Parse(match.Groups[1].Value) < 100);
            // Stopwatch.Frequency / 10 ticks is 100 ms, the same bound as the millisecond check.
            Assert.True(long.Parse(match.Groups[2].Value) < Stopwatch.Frequency / 10);
        }

        [Fact]
        public void WebLoggerLogsMessageAndEachDataItemAsError()
        {
            var error = new WebError();
            error.message = "Method not found";
            error.data = new object[] { "jump", 3 };
            LogEventArgs logged = LogCapture.Of(() => WebLogger.Log(error)).Single();
            Assert.Equal(LogLevel.Error, logged.level);
            // The message comes first, then each data item, each followed by a newline; the number
            // 3 appears as its text form.
            Assert.Equal("Method not found" + NL + "jump" + NL + "3" + NL, logged.message);

            error.data = null;
            // With null data, only the message and one newline remain.
            Assert.Equal("Method not found" + NL, LogCapture.Of(() => WebLogger.Log(error)).Single().message);
        }

        [Fact]
        public void EnumConverterParsesNamesNumbersAndFlags()
        {
            Assert.Equal(Color.Green, EnumConverter<Color>.Convert("Green"));
            // The second argument turns on case-insensitive matching; the next test shows "red"
            // failing without it.
            Assert.Equal(Color.Red, EnumConverter<Color>.Convert("red", true));
            Assert.Equal(Color.Green, EnumConverter<Color>.Convert("2"));
            // Comma-separated names combine into one flags value: Red | Green is 3.
            Assert.Equal(Color.Red | Color.Green, EnumConverter<Color>.Convert("Red, Green"));
        }

        [Fact]
        public void EnumConverterLogsAndGivesDefaultForWhatIsNoMember()
        {
            List<LogEventArgs> logged = LogCapture.Of(() =>
            {
                // Null, a wrong-case name, and 8 (which no mix of Red 1 and Green 2 can make) each
                // log one error and give None.
                Assert.Equal(Color.None, EnumConverter<Color>.Convert(null));
                Assert.Equal(Color.None, EnumConverter<Color>.Convert("red"));
                Assert.Equal(Color.None, EnumConverter<Color>.Convert("8"));
            });
            // Each message has the same prefix followed directly by the input text, so null adds
            // nothing before " is not".
            Assert.Equal(new[]
                         {
                             "[Error:r] is not a member of the GalsaNia.Core.Tests.Color enumeration.",
                             "[Error:r]red is not a member of the GalsaNia.Core.Tests.Color enumeration.",
                             "[Error:r]8 is not an underlying value of the GalsaNia.Core.Tests.Color enumeration."
                         }, logged.Select(e => e.message));
        }

        [Fact]
        public void SequenceListAndMathHelpers()
        {
            var list = new List<int> { 3, 1, 2, 1 };
            // Swapping indexes 0 and 2 turns {3,1,2,1} into {2,1,3,1}.
            list.Swap(0, 2);
            Assert.Equal(new[] { 2, 1, 3, 1 }, list);
            // Every element tied for the smallest key is returned, here both 1s.
            Assert.Equal(new[] { 1, 1 }, list.ElemenentsWithMin(each => each));
            Assert.Equal(new[] { 0 }, new[] { 3, 0, 5 }.ElemenentsWithMin(each => each));
            // Asking for all four elements gives a reordering of the list, so sorting it gives
            // back {1,1,2,3}; equal values count as separate picks.
            Assert.Equal(new[] { 1, 1, 2, 3 }, list.GetRandomDistinctElements(4).OrderBy(each => each));
            // The same seed gives the same order.
            Assert.Equal(list.Randomized(7), list.Randomized(7));
            Assert.Equal(new[] { 5 }, 5.Yield());
            Assert.Same(list, list.AsList());
            // AsArray passes null through instead of throwing.
            Assert.Null(((IEnumerable<int>) null).AsArray());
            // The result stays in [0, 3). C#'s % gives -1 for -7 % 3, while the positive form
            // gives 2, because -7 = -3 * 3 + 2.
            Assert.Equal(2, MathUtil.PositiveModulo(-7, 3));
        }

        [Fact]
        public void GetRandomDistinctElementsRefusesTooManyWhenEnumerated()
        {
            // Nothing is checked here, because the picks are made lazily; the count that is too
            // large only throws once ToList enumerates them.
            IEnumerable<int> picks = new[] { 1, 2 }.GetRandomDistinctElements(3);
            Assert.Throws<ArgumentException>(() => picks.ToList());
        }

        [Fact]
        public void GetFormattedIndentsEachInnerException()
        {
            Exception inner;
            try
            {
                throw new InvalidOperationException("inner");
            }
            catch (Exception e)
            {
                inner = e;
            }
            // Four items are expected: the outer message, the tab-indented inner message, the
            // inner exception's single tab-indented stack frame, and the empty text after the
            // final newline.
            string[] lines = new Exception("outer", inner).GetFormatted().Split(new[] { NL }, StringSplitOptions.None);
            Assert.Equal("outer", lines[0]);
            Assert.Equal("\tinner", lines[1]);
            Assert.StartsWith("\t   at ", lines[2]);
            Assert.Equal(4, lines.Length);
        }
    }
}
