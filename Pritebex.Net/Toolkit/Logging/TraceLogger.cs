/*
 * Logger that writes each message to System.Diagnostics.Trace as one line, with the time from
 * DateTime.Now and all formatting in the current culture. The default prefix is the current
 * process name and id, read once at construction. The other constructor uses the given prefix as
 * is.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Pritebex.Toolkit.Logging
{
    internal class TraceLogger : ILogger
    {
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public TraceLogger()
        {
            Process thisProcess = Process.GetCurrentProcess();
            // Example: a process named app with id 1234 gives the prefix app-1234.
            Prefix = String.Format(CultureInfo.CurrentCulture, "{0}-{1}", thisProcess.ProcessName, thisProcess.Id);
        }

        public TraceLogger(string prefix)
        {
            Prefix = prefix;
        }

        public string Prefix { get; private set; }

        public void Log(Category category, string message)
        {
            // Example: an Error with text "failed" and prefix app-1234 becomes "[time][app-1234]
            // Error: failed".
            string logMessage = String.Format(
                CultureInfo.CurrentCulture,
                "[{0}][{1}] {2}: {3}",
                DateTime.Now,
                Prefix,
                category,
                message);
            Trace.WriteLine(logMessage);
        }
    }
}
