/*
 * Checks that the static Logging calls hand each message, with its category, to the ILogger
 * registered in ServiceKit. The test registers a recording logger and logs four messages. It
 * closes ServiceKit in finally, so the registration does not outlive the test, and then compares
 * the recorded pairs in order.
 */
using System;
using System.Collections.Generic;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using Wcct.Infrastructure;
using Xunit;

namespace Wcct.Tests.Infrastructure
{
    /// <summary>Registers in the shared service locator, so it runs with no other test beside it.</summary>
    [Collection("Ports")]
    public class LoggingTests
    {
        /// <summary>
        /// Keeps every Log call as a category and message pair, in call order, so the whole
        /// sequence can be compared at once.
        /// </summary>
        internal sealed class RecordingLogger : ILogger
        {
            public readonly List<Tuple<Category, string>> Entries = new List<Tuple<Category, string>>();

            public void Log(Category category, string message)
            {
                Entries.Add(Tuple.Create(category, message));
            }
        }

        [Fact]
        public void MessagesReachTheRegisteredLoggerWithTheirCategories()
        {
            var logger = new RecordingLogger();
            ServiceKit.Register<ILogger>(logger);
            try
            {
                // "n={0}" with 5 is expected as "n=5". The next call has no arguments and is
                // expected to come through with its braces intact.
                Logging.Info("n={0}", 5);
                Logging.Info("{x}");
                Logging.Warn("warn");
                Logging.Error("error");
            }
            finally
            {
                // Runs even if a Log call throws, so the logger never stays registered for the
                // next test in the collection.
                ServiceKit.Close();
            }

            Assert.Equal(new[]
            {
                Tuple.Create(Category.Info, "n=5"),
                Tuple.Create(Category.Info, "{x}"),
                Tuple.Create(Category.Warn, "warn"),
                Tuple.Create(Category.Error, "error")
            }, logger.Entries);
        }
    }
}
