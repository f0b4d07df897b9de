namespace Pritebex.Toolkit.Logging
{
    /// <summary>
    /// Defines a generic interface to emit log events.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Generates log message of a particular category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="message">The message to log.</param>
        void Log(Category category, string message);
    }
}
