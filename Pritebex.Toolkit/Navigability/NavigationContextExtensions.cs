using System;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Compares navigation requests and contexts. The URI host arrives lowercased, so the
    /// comparisons ignore case.
    /// </summary>
    public static class NavigationContextExtensions
    {
        public static bool AreNavigationRequestEqual(string request, string otherRequest)
        {
            return string.Equals(request, otherRequest, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the journal entry names the same request with the same pattern as the context.
        /// </summary>
        public static bool AreNavigationEqual(NavigationContext context, IRequestNavigationJournalEntry entry)
        {
            if (context == null || entry == null)
            {
                return false;
            }

            var entryContext = new NavigationContext(entry.Uri);
            return AreNavigationRequestEqual(context.Request, entryContext.Request)
                && string.Equals(context.Pattern.ToString(), entryContext.Pattern.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
