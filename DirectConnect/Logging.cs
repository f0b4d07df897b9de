/*
 * Logging offers Error, Info and Warn, each in five overloads, and every one of them hands its
 * arguments to the private Log overload of the same shape along with the matching category. Format
 * overloads build the text with string.Format, and the message-only overloads pass the text
 * through unchanged. Every Log overload checks _logger first, so nothing is formatted or written
 * when no logger was found.
 */
using Pritebex.Toolkit.Logging;
using Pritebex.Toolkit;

namespace DirectConnect
{
    /// <summary>
    /// Static front over the ILogger resolved once at type load; if none is registered, every call
    /// is quietly dropped.
    /// </summary>
    internal static class Logging
    {
        /// <summary>
        /// Assigned only in the static constructor, so a logger registered after Logging is first
        /// touched is never picked up.
        /// </summary>
        private static ILogger _logger;

        static Logging()
        {
            // A null result leaves _logger null, which every Log overload checks before calling
            // it.
            _logger = ServiceLocator.GetInstance<ILogger>(null);
        }

        /// <summary>
        /// C# overload resolution sends zero or four and more arguments here, but one to three to
        /// the fixed overloads below. For example, Error("x {0}", a) binds to the arg0 overload,
        /// and Error("text") binds to the message-only overload.
        /// </summary>
        public static void Error(string format, params object[] args)
        {
            Log(Category.Error, format, args);
        }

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

        /// <summary>
        /// Info and Warn mirror Error exactly, differing only in the category passed on.
        /// </summary>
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
        /// string.Format throws FormatException when the format names more arguments than were
        /// passed.
        /// </summary>
        private static void Log(Category category, string format, params object[] args)
        {
            // With no logger the method returns before string.Format runs, so a format string that
            // names missing arguments throws only when a logger is registered.
            if (_logger != null)
            {
                _logger.Log(category, string.Format(format, args));
            }
        }

        /// <summary>
        /// The message-only overloads never call string.Format, so braces in a plain message are
        /// logged as they are.
        /// </summary>
        private static void Log(Category category, string message)
        {
            if (_logger != null)
            {
                _logger.Log(category, message);
            }
        }

        private static void Log(Category category, string format, object arg0)
        {
            if (_logger != null)
            {
                _logger.Log(category, string.Format(format, arg0));
            }
        }

        private static void Log(Category category, string format, object arg0, object arg1)
        {
            if (_logger != null)
            {
                _logger.Log(category, string.Format(format, arg0, arg1));
            }
        }

        private static void Log(Category category, string format, object arg0, object arg1, object arg2)
        {
            if (_logger != null)
            {
                _logger.Log(category, string.Format(format, arg0, arg1, arg2));
            }
        }
    }
}
