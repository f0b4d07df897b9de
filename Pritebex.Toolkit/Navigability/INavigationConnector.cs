using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides methods to handle or manipulate a <see cref="IRequestHandler"/> collection.
    /// </summary>
    public interface INavigationConnector
    {
        /// <summary>
        /// Adds a request handler to the navigation service.
        /// </summary>
        /// <param name="id">The handler property id.</param>
        /// <param name="handler">Provides the functionality to handle navigation requests.</param>
        void AddRequestHandler(string id, IRequestHandler handler);
        /// <summary>
        /// Removes a request handler from the navigation service.
        /// </summary>
        /// <param name="id">The handler property id.</param>
        /// <returns>True if a handler with the specified id exists and could be removed, false otherwise.</returns>
        Boolean RemoveRequestHandler(string id);
        /// <summary>
        /// Occurs when a request handler changed.
        /// </summary>
        event EventHandler<NotifyRequestHandlerChangedEventArgs> RequestHandlerChanged;

        /// <summary>
        /// Returns the request handler associated with the specified id.
        /// </summary>
        /// <param name="id">The handler property id.</param>
        IRequestHandler GetRequestHandler(string id);
    }
}
