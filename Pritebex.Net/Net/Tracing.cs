/*
 * Static front for the library's logging. Each Error, Info and Warn overload tags its message with
 * a Category and hands it to a matching private Log overload. Log formats the text with the
 * current culture and passes it to one shared TraceLogger. Overloads that take a plain message
 * skip formatting. Those that take up to three separate arguments bind ahead of the params form.
 */
using System;
using System.Globalization;
using Pritebex.Toolkit.Logging;

namespace Pritebex.Net
{
    internal static class Tracing
    {
        /// <summary>
        /// Chosen when more than three arguments, or an array, are passed. The format string
        /// follows String.Format rules, which throw on malformed placeholders.
        /// </summary>
        public static void Error(String format, params Object[] args)
        {
            Log(Category.Error, format, args);
        }

        /// <summary>
        /// No formatting is applied, so braces in the message are written literally.
        /// </summary>
        public static void Error(String message)
        {
            Log(Category.Error, message);
        }

        public static void Error(String format, Object arg0)
        {
            Log(Category.Error, format, arg0);
        }

        public static void Error(String format, Object arg0, Object arg1)
        {
            Log(Category.Error, format, arg0, arg1);
        }

        public static void Error(String format, Object arg0, Object arg1, Object arg2)
        {
            Log(Category.Error, format, arg0, arg1, arg2);
        }

        public static void Info(String format, params Object[] args)
        {
            Log(Category.Info, format, args);
        }

        public static void Info(String message)
        {
            Log(Category.Info, message);
        }

        public static void Info(String format, Object arg0)
        {
            Log(Category.Info, format, arg0);
        }

        public static void Info(String format, Object arg0, Object arg1)
        {
            Log(Category.Info, format, arg0, arg1);
        }

        public static void Info(String format, Object arg0, Object arg1, Object arg2)
        {
            Log(Category.Info, format, arg0, arg1, arg2);
        }

        public static void Warn(String format, params Object[] args)
        {
            Log(Category.Warn, format, args);
        }

        public static void Warn(String message)
        {
            Log(Category.Warn, message);
        }

        public static void Warn(String format, Object arg0)
        {
            Log(Category.Warn, format, arg0);
        }

        public static void Warn(String format, Object arg0, Object arg1)
        {
            Log(Category.Warn, format, arg0, arg1);
        }

        public static void Warn(String format, Object arg0, Object arg1, Object arg2)
        {
            Log(Category.Warn, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Formatting happens only after the null check, so nothing is formatted when there is no
        /// logger.
        /// </summary>
        private static void Log(Category category, String format, params Object[] args)
        {
            if (_logger != null)
            {
                _logger.Log(category, String.Format(CultureInfo.CurrentCulture, format, args));
            }
        }

        private static void Log(Category category, String message)
        {
            if (_logger != null)
            {
                _logger.Log(category, message);
            }
        }

        private static void Log(Category category, String format, Object arg0)
        {
            if (_logger != null)
            {
                _logger.Log(category, String.Format(CultureInfo.CurrentCulture, format, arg0));
            }
        }

        private static void Log(Category category, String format, Object arg0, Object arg1)
        {
            if (_logger != null)
            {
                _logger.Log(category, String.Format(CultureInfo.CurrentCulture, format, arg0, arg1));
            }
        }

        private static void Log(Category category, String format, Object arg0, Object arg1, Object arg2)
        {
            if (_logger != null)
            {
                _logger.Log(category, String.Format(CultureInfo.CurrentCulture, format, arg0, arg1, arg2));
            }
        }

        /// <summary>
        /// Created once when the class is first used. Its default prefix carries the process name
        /// and id.
        /// </summary>
        private static readonly ILogger _logger = new TraceLogger();
    }
}
