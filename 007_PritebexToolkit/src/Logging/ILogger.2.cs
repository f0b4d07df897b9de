namespace Pritebex.Toolkit.Logging
{
    public interface ILogger
    {
        /// <summary>
        /// Writes one message under the given category.
        /// </summary>
        void Log(Category category, string message);
    }
}
