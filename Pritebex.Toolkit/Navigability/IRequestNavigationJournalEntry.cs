using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides a simple journal entry.
    /// </summary>
    public interface IRequestNavigationJournalEntry
    {
        /// <summary>
        /// Gets the URI association with the journal entry.
        /// </summary>
        Uri Uri { get; }
    }
}
