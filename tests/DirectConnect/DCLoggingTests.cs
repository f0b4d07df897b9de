/*
 * Checks that a warning logged through DirectConnect's Logging reaches the testbed's recording
 * logger with the Warn category.
 */
using System;
using System.Linq;
using DirectConnect;
using Pritebex.Toolkit.Logging;
using Xunit;

namespace Wcct.Tests.DirectConnect
{
    [Collection("Ports")]
    public class DCLoggingTests
    {
        [Fact]
        public void WarnReachesTheLoggerAsAWarning()
        {
            using (new DCTestbed())
            {
                // A fresh GUID keeps the message unique, so entries left by other tests in the
                // shared static logger cannot make this assertion pass.
                var message = Guid.NewGuid().ToString();
                Logging.Warn("{0}", message);
                Assert.Contains(Tuple.Create(Category.Warn, message), DCTestbed.Logger.Entries.ToList());
            }
        }
    }
}
