/*
 * Receives finished log text with its severity; Tracing formats messages before calling Log.
 */
namespace Pritebex.Toolkit.Logging
{
    internal interface ILogger
    {
        void Log(Category category, string message);
    }
}
