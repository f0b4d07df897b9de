/*
 * Internal logging front end. The Error, Info and Warn overloads pass a category and a message to
 * an ILogger fetched once from ServiceLocator when the class is first used. When that logger is
 * null, every call does nothing, and no formatting happens. Overloads taking one to three
 * arguments call the matching string.Format overload instead of building a params array.
 */
using System.Globalization;
using Pritebex.Toolkit.Logging;

namespace Pritebex.Toolkit
{
    internal static class Tracing
    {
        /// <summary>
        /// Resolved once during type initialization, so a logger registered later is never picked
        /// up.
        /// </summary>
        private static readonly ILogger _logger = ServiceLocator.GetInstance<ILogger>(null);

        public static void Error(string format, params object[] args)
        {
            Log(Category.Error, format, args);
        }

        /// <summary>
        /// The message is logged verbatim and never passed to string.Format, so braces in it are
        /// kept as written.
        /// </summary>
        public static void Error(string message)
        {
            Log(Category.Error, message);
        }

        public static void Error(string format, object arg0)
        {
            Log(Category.Error, format, arg0);
        }

        public static void Error(string format, object arg0, object arg1)
        {
            Log(Category.Error, format, arg0, arg1);
        }

        public static void Error(string format, object arg0, object arg1, object arg2)
        {
            Log(Category.Error, format, arg0, arg1, arg2);
        }

        public static void Info(string format, params object[] args)
        {
            Log(Category.Info, format, args);
        }

        public static void Info(string message)
        {
            Log(Category.Info, message);
        }

        public static void Info(string format, object arg0)
        {
            Log(Category.Info, format, arg0);
        }

        public static void Info(string format, object arg0, object arg1)
        {
            Log(Category.Info, format, arg0, arg1);
        }

        public static void Info(string format, object arg0, object arg1, object arg2)
        {
            Log(Category.Info, format, arg0, arg1, arg2);
        }

        public static void Warn(string format, params object[] args)
        {
            Log(Category.Warn, format, args);
        }

        public static void Warn(string message)
        {
            Log(Category.Warn, message);
        }

        public static void Warn(string format, object arg0)
        {
            Log(Category.Warn, format, arg0);
        }

        public static void Warn(string format, object arg0, object arg1)
        {
            Log(Category.Warn, format, arg0, arg1);
        }

        public static void Warn(string format, object arg0, object arg1, object arg2)
        {
            Log(Category.Warn, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Formatting uses the current culture and happens only when a logger exists. A placeholder
        /// index beyond the supplied arguments then throws FormatException.
        /// </summary>
        private static void Log(Category category, string format, params object[] args)
        {
            if (_logger != null)
                _logger.Log(category, string.Format(CultureInfo.CurrentCulture, format, args));
        }

        private static void Log(Category category, string message)
        {
            if (_logger != null)
                _logger.Log(category, message);
        }

        private static void Log(Category category, string format, object arg0)
        {
            if (_logger != null)
                _logger.Log(category, string.Format(CultureInfo.CurrentCulture, format, arg0));
        }

        private static void Log(Category category, string format, object arg0, object arg1)
        {
            if (_logger != null)
                _logger.Log(category, string.Format(CultureInfo.CurrentCulture, format, arg0, arg1));
        }

        private static void Log(Category category, string format, object arg0, object arg1, object arg2)
        {
            if (_logger != null)
                _logger.Log(category, string.Format(CultureInfo.CurrentCulture, format, arg0, arg1, arg2));
        }
    }
}
