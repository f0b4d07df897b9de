using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides a navigation history store.
    /// </summary>
    public interface IRequestNavigationJournal
    {
        /// <summary>
        /// Gets a value indicating whether navigation backward is possible.
        /// </summary>
        Boolean CanGoBack { get; }
        /// <summary>
        /// Goes backward starting with the journal entry that is currently positioned at.
        /// </summary>
        /// <exception cref="InvalidOperationException">Navigation backward is not possible.</exception>
        void GoBack();

        /// <summary>
        /// Gets a value indicating whether navigation forward is possible.
        /// </summary>
        Boolean CanGoForward { get; }
        /// <summary>
        /// Goes forward starting with the journal entry that is currently positioned at.
        /// </summary>
        /// <exception cref="InvalidOperationException">Navigation forward is not possible.</exception>
        void GoForward();

        /// <summary>
        /// Gets a current journal entry instance.
        /// </summary>
        IRequestNavigationJournalEntry CurrentEntry { get; }
        /// <summary>
        /// Clears the navigation history store.
        /// </summary>
        void Clear();
        /// <summary>
        /// Occurs when an entry was added or removed.
        /// </summary>
        event EventHandler EntriesChanged;
    }
}
