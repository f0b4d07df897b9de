/*
 * Log severity levels; TraceLogger writes the member name into each line.
 */
namespace Pritebex.Toolkit.Logging
{
    internal enum Category
    {
        Info,
        Warn,
        Error,
    }
}
