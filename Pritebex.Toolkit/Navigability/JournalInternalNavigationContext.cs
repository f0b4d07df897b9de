namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Navigation context class for binding for functional uri does not do navigation.
    /// </summary>
    internal sealed class JournalInternalNavigationContext : NavigationContext, IInternalProperty, ITransactionProperty
    {
        /// <summary>
        /// Initializes a new instance of the JournalInternalNavigationContext class.
        /// </summary>
        /// <param name="segements">The list of URI segments.</param>
        /// <param name="startIndex">The start index to begin.</param>
        /// <param name="endIndex">The end index to end.</param>
        public JournalInternalNavigationContext(string[] segements, int startIndex, int endIndex)
            : base(segements, startIndex, endIndex)
        {
        }
    }
}
