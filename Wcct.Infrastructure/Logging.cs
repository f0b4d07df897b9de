using System.Globalization;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;

namespace Wcct.Infrastructure
{
    /// <summary>
    /// Static front over the registered ILogger. The logger is looked up on every call, so calls
    /// made before the program registers it are dropped, and later ones are not.
    /// </summary>
    public static class Logging
    {
        public static void Info(string message)
        {
            Log(Category.Info, message);
        }

        public static void Info(string format, object arg0)
        {
            Log(Category.Info, string.Format(CultureInfo.InvariantCulture, format, arg0));
        }

        public static void Warn(string message)
        {
            Log(Category.Warn, message);
        }

        public static void Error(string message)
        {
            Log(Category.Error, message);
        }

        /// <summary>
        /// The message is not formatted, so braces in it need no escaping.
        /// </summary>
        private static void Log(Category category, string message)
        {
            ILogger logger = ServiceLocator.GetInstance<ILogger>(null);
            if (logger != null)
            {
                logger.Log(category, message);
            }
        }
    }
}
