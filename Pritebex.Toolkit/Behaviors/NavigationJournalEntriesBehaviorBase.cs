/*
 * Keeps a behavior subscribed to exactly one navigation journal. Setting Journal moves the
 * EntriesChanged handler from the old journal to the new one. It then calls the abstract
 * OnJournalEntriesChanged, so the subclass refreshes its element immediately, and that method runs
 * again on every later journal event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pritebex.Toolkit.Navigability;

namespace Pritebex.Toolkit.Behaviors
{
    internal abstract class NavigationJournalEntriesBehaviorBase<TElement> : NavigationJournalBehaviorBase<TElement>
        where TElement : FrameworkElement
    {
        IRequestNavigationJournal _journal;

        #region Constructors

        /// <summary>
        /// Initialize the behavior with the object that it is attached to.
        /// </summary>
        /// <param name="targetObject">
        /// The <see cref="UIElement"/> to attach this behavior to.
        /// </param>
        public NavigationJournalEntriesBehaviorBase(TElement targetObject)
            :
        base(targetObject)
        {
        }

        #endregion // Constructors

        protected IRequestNavigationJournal Journal
        {
            get
            {
                return (_journal);
            }
            set
            {
                // Assigning the journal already held does nothing, which avoids a second
                // subscription and an extra refresh.
                if (_journal != value)
                {
                    if (null != _journal)
                    {
                        // Detaching first means a replaced journal no longer calls back into this
                        // behavior.
                        _journal.EntriesChanged -= this.OnJournalEntriesChanged;
                    }

                    _journal = value;

                    if (null != _journal)
                    {
                        _journal.EntriesChanged += this.OnJournalEntriesChanged;
                    }

                    // This also runs when the journal becomes null, so subclasses reset to their
                    // no-journal state.
                    this.OnJournalEntriesChanged();
                }
            }
        }

        protected abstract void OnJournalEntriesChanged();

        /// <summary>
        /// Adapts the EventHandler signature of EntriesChanged to the parameterless abstract
        /// method.
        /// </summary>
        private void OnJournalEntriesChanged(object sender, EventArgs e)
        {
            this.OnJournalEntriesChanged();
        }
    }
}
