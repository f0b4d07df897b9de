namespace Pritebex.Toolkit.Logging
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// Generates log events using System.Diagnostics.Trace.WriteLine method.
    /// </summary>
    public class TraceLogger : ILogger
    {
        /// <summary>
        /// Initializes a new instance of the TraceLogger class.
        /// </summary>
        public TraceLogger()
        {
            Process thisProcess = Process.GetCurrentProcess();
            // The default prefix is the process name and id, such as "app-1234", so trace lines
            // from different processes can be told apart.
            Prefix = string.Format(CultureInfo.CurrentCulture, "{0}-{1}", thisProcess.ProcessName, thisProcess.Id);
        }

        /// <summary>
        /// Initializes a new instance of the TraceLogger class.
        /// </summary>
        /// <param name="prefix">The message prefix.</param>
        /// <QualityBand>Preview</QualityBand>
        public TraceLogger(string prefix)
        {
            Prefix = prefix;
        }

        /// <summary>
        /// Gets the Prefix property. This property stores the message prefix.
        /// </summary>
        public string Prefix
        {
            get;
            private set;
        }

        /// <summary>
        /// Generates log message of a particular category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="message">The message to log.</param>
        public void Log(Category category, string message)
        {
            // The timestamp uses local time formatted in the current culture, so the format of log
            // lines depends on the machine's settings.
            string fullMessage = string.Format(CultureInfo.CurrentCulture, "[{0}][{1}] {2}: {3}", DateTime.Now, Prefix, category, message);
            Trace.WriteLine(fullMessage);
        }
    }
}
