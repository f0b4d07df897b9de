using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Handles a navigation request.
    /// </summary>
    public interface IRequestHandler
    {
        /// <summary>
        /// Gets a value indicating whether the handler is valid and able to do further operations.
        /// </summary>
        Boolean IsValid { get; }

        /// <summary>
        /// Determines whether the navigation request can be processed by the handler.
        /// </summary>
        /// <param name="context">The context of the request to inspect.</param>
        /// <returns>True if the request can be processed, false otherwise.</returns>
        Boolean CanProcessRequest(NavigationContext context);
        /// <summary>
        /// Processes the navigation request.
        /// </summary>
        /// <param name="context">The context of the request to process.</param>
        /// <param name="navigationCallback">An optional delegate to invoke when the navigation completed.</param>
        void ProcessRequest(NavigationContext context, Action<NavigationResult> navigationCallback);

        /// <summary>
        /// Navigation history kept by this handler.
        /// </summary>
        IRequestNavigationJournal Journal { get; }
    }
}
