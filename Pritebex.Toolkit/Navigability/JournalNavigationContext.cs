namespace Pritebex.Toolkit.Navigability
{
    using System;

    /// <summary>
    /// Navigation context class for binding for functional uri does not do navigation.
    /// </summary>
    internal sealed class JournalNavigationContext : NavigationContext, ITransactionProperty
    {
        /// <summary>
        /// Initializes a new instance of the JournalNavigationContext class.
        /// </summary>
        /// <param name="uri">The uri for the journal.</param>
        public JournalNavigationContext(Uri uri)
            : base(uri, (u, s, e) => new JournalInternalNavigationContext(u, s, e))
        {
        }
    }
}
