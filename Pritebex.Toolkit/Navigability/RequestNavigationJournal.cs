/*
 * Keeps an ordered list of URIs and a cursor into it. Record, called by the owning handler after
 * each successful navigation, truncates everything after the cursor and appends. GoBack and
 * GoForward only move the cursor and ask the owner to process that entry's URI again through a
 * JournalNavigationContext. Each change raises EntriesChanged.
 */
using System;
using System.Collections.Generic;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// The navigation history of one request handler. Going back or forward replays the entry on
    /// that handler.
    /// </summary>
    public class RequestNavigationJournal : IRequestNavigationJournal
    {
        private readonly IRequestHandler _owner;
        private readonly List<RequestNavigationJournalEntry> _entries = new List<RequestNavigationJournalEntry>();
        /// <summary>
        /// -1 means no current entry; CurrentEntry then answers null, and CanGoBack and
        /// CanGoForward are both false.
        /// </summary>
        private int _currentIndex = -1;

        public RequestNavigationJournal(IRequestHandler owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _owner = owner;
        }

        public event EventHandler EntriesChanged;

        public bool CanGoBack
        {
            get { return _currentIndex > 0; }
        }

        public bool CanGoForward
        {
            get { return _currentIndex < _entries.Count - 1; }
        }

        public IRequestNavigationJournalEntry CurrentEntry
        {
            get { return _currentIndex >= 0 ? _entries[_currentIndex] : null; }
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("The journal cannot go back.");
            }
            MoveTo(_currentIndex - 1);
        }

        public void GoForward()
        {
            if (!CanGoForward)
            {
                throw new InvalidOperationException("The journal cannot go forward.");
            }
            MoveTo(_currentIndex + 1);
        }

        public void Clear()
        {
            _entries.Clear();
            _currentIndex = -1;
            RaiseEntriesChanged();
        }

        /// <summary>
        /// Makes the URI the current entry; the entries after the current one are dropped.
        /// </summary>
        internal void Record(Uri uri)
        {
            // For example, five entries with the cursor at 2 remove the 2 entries from index 3,
            // and the new URI becomes entry 3 of four. An empty journal removes 0 entries at index
            // 0.
            _entries.RemoveRange(_currentIndex + 1, _entries.Count - _currentIndex - 1);
            _entries.Add(new RequestNavigationJournalEntry(uri));
            _currentIndex = _entries.Count - 1;
            RaiseEntriesChanged();
        }

        private void MoveTo(int index)
        {
            // The cursor moves and listeners are told before the owner processes the entry. The
            // owner gets no callback, so the cursor stays on that entry even if the replay fails.
            _currentIndex = index;
            RaiseEntriesChanged();
            _owner.ProcessRequest(new JournalNavigationContext(_entries[index].Uri), null);
        }

        private void RaiseEntriesChanged()
        {
            var handler = EntriesChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immutable entry that holds only the URI.
        /// </summary>
        private sealed class RequestNavigationJournalEntry : IRequestNavigationJournalEntry
        {
            public RequestNavigationJournalEntry(Uri uri)
            {
                Uri = uri;
            }

            public Uri Uri { get; private set; }
        }
    }
}
