using System;


namespace Pritebex.Toolkit
{
    /// <summary>
    /// Represents an operation that waits for a given time.
    /// </summary>
    public interface IWaitOperation
    {
        /// <summary>
        /// Gets the time to wait.
        /// </summary>
        TimeSpan WaitTime { get; }
        /// <summary>
        /// Gets the time the operation was created.
        /// </summary>
        DateTime CreationTime { get; }
        /// <summary>
        /// Gets a value indicating whether the operation has timed out.
        /// </summary>
        Boolean IsTimedOut { get; }

        /// <summary>
        /// Occurs when the operation timed out.
        /// </summary>
        event EventHandler TimedOut;

        /// <summary>
        /// Waits for the operation.
        /// </summary>
        void Wait();
        /// <summary>
        /// Cancels the operation.
        /// </summary>
        /// <returns>True if the operation was cancelled, false otherwise.</returns>
        Boolean Cancel();
    }
}
