namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Navigation context class for binding for internal toolkit URIs that do not expose any public URIs.
    /// </summary>
    internal sealed class InternalNavigationContext : NavigationContext, IInternalProperty
    {
        /// <summary>
        /// Initializes a new instance of the InternalNavigationContext class.
        /// </summary>
        /// <param name="segements">The list of URI segments.</param>
        /// <param name="startIndex">The start index to begin.</param>
        /// <param name="endIndex">The end index to end.</param>
        public InternalNavigationContext(string[] segements, int startIndex, int endIndex)
            : base(segements, startIndex, endIndex)
        {
        }
    }
}
