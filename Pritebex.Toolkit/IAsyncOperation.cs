using System;


namespace Pritebex.Toolkit
{
    /// <summary>
    /// Represents an asynchronous operation.
    /// </summary>
    /// <typeparam name="TResult">The operation result.</typeparam>
    public interface IAsyncOperation<TResult>
    {
        /// <summary>
        /// Gets the operation result.
        /// </summary>
        TResult Result { get; }
        /// <summary>
        /// Gets the execption that occurred while the operation.
        /// </summary>
        Exception Error { get; }
        /// <summary>
        /// Gets a value indicating whether the operation has completed.
        /// </summary>
        Boolean IsCompleted { get; }

        /// <summary>
        /// Occurs when the operation completed.
        /// </summary>
        event EventHandler Completed;
    }
}
