namespace Pritebex.Toolkit.Navigability
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Provides parsing service for toolkit://{content}/sub1/sub1/.../[with/[pattern/].../patternN/], uri.
    /// </summary>
    /// <example>
    /// NavigableContent - Word.Document
    /// Uri - toolkit://Word.Document
    /// Navigation URI - toolkit://Word.Document/with/UserName
    /// Navigation URI - toolkit://Microsoft.SignIn.Service/with/Returnto/toolkit:Microsoft.ProfileManager&and=Courtesy&and={Binding Path=Email, Source=UserData}
    /// </example>
    /// <QualityBand>Preview</QualityBand>
    public class NavigationContext
    {
        /// <summary>
        /// Initializes a new instance of the NavigationContext class.
        /// </summary>
        /// <param name="uri">The toolkit URI of the form toolkit://[content path]/{context}/[pattern/].../patternN] .</param>
        /// <QualityBand>Preview</QualityBand>
        public NavigationContext(Uri uri)
            : this(uri, (u, s, e) => new InternalNavigationContext(u, s, e))
        {
        }

        /// <summary>
        /// Initializes a new instance of the NavigationContext class.
        /// </summary>
        /// <param name="target">The toolkit URI of the form toolkit://[content path]/{context}/[pattern/].../patternN] .</param>
        public NavigationContext(string target)
            : this(new Uri(target, UriKind.RelativeOrAbsolute))
        {
        }

        /// <summary>
        /// Initializes a new instance of the NavigationContext class.
        /// </summary>
        /// <param name="uri">The toolkit URI of the form toolkit://[content path]/{context}/[pattern/].../patternN] .</param>
        /// <param name="constructor">The constructor delegate.</param>
        protected NavigationContext(Uri uri, Func<string[], int, int, NavigationContext> constructor)
        {
            Uri = uri;
            if (uri != null)
            {
                // Relative input is given the toolkit scheme first. Host then becomes the
                // requested content name, and the path holds the pattern.
                Uri absoluteUri = UriParsingHelper.EnsureAbsoluteUri(uri);

                Request = absoluteUri.Host;
                var segments = absoluteUri.Segments.SkipWhile(s => s == "/").Select(s => s.TrimEnd('/')).ToArray();
                // The first "with" segment, in any case, separates the key/value pattern from the
                // fragments that follow it.
                int index = Array.FindIndex(segments, s => string.Compare(s, "with", StringComparison.OrdinalIgnoreCase) == 0);

                if (index >= 0)
                {
                    // The segments before "with" must form an even number, or NavigationPattern
                    // throws.
                    Pattern = new NavigationPattern(segments, 0, index);
                    Fragments = new ReadOnlyCollection<NavigationContext>(UriParsingHelper.GetFragments(segments, index + 1, constructor).ToList());
                }
                else
                {
                    // Without "with", Fragments stays null rather than empty.
                    Pattern = new NavigationPattern(segments, 0, segments.Length);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the NavigationContext class.
        /// </summary>
        /// <param name="segments">The list of segments representing navigation URI.</param>
        /// <param name="startIndex">The search start index.</param>
        /// <param name="endIndex">The search end index.</param>
        protected NavigationContext(string[] segments, int startIndex, int endIndex)
        {
            string path = string.Join("/", segments, startIndex, endIndex - startIndex);
            Uri = new Uri("toolkit://" + path, UriKind.Absolute);
            Request = segments[startIndex];
            Pattern = new NavigationPattern(segments, startIndex + 1, endIndex);
        }

        /// <summary>
        /// Gets the Uri property. This property stores the uri value being parsed.
        /// </summary>
        /// <QualityBand>Preview</QualityBand>
        public Uri Uri
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Request property. This property stores the navigation request.
        /// </summary>
        /// <QualityBand>Preview</QualityBand>
        public string Request
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the pattern provided along with navigation request.
        /// </summary>
        /// <QualityBand>Preview</QualityBand>
        public NavigationPattern Pattern
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the collection of navigation contexts.
        /// </summary>
        public ReadOnlyCollection<NavigationContext> Fragments
        {
            get;
            private set;
        }

        private static class UriParsingHelper
        {
            private static readonly Predicate<string> DoesSegmentStartTransaction = s => string.Compare(s, "and", StringComparison.OrdinalIgnoreCase) == 0;
            private static readonly Predicate<string> DoesSegmentEndTransaction = s => string.Compare(s, "and", StringComparison.OrdinalIgnoreCase) == 0;

            public static Uri EnsureAbsoluteUri(Uri uri)
            {
                // This reads IsAbsoluteUri before the null check below, so a null uri throws
                // NullReferenceException here.
                if (uri.IsAbsoluteUri)
                {
                    return uri;
                }

                if (uri != null && !uri.OriginalString.StartsWith("/", StringComparison.Ordinal))
                {
                    return new Uri("toolkit://" + uri, UriKind.Absolute);
                }

                return new Uri("toolkit:/" + uri, UriKind.Absolute);
            }

            public static IEnumerable<NavigationContext> GetFragments(string[] segments, int startIndex, Func<string[], int, int, NavigationContext> constructor)
            {
                int index = Array.FindIndex(segments, startIndex, DoesSegmentStartTransaction);

                // The loop continues while index is greater than zero, and FindIndex returns -1
                // when no match is found. Each "and" closes one fragment, and the final fragment
                // runs to the end of the segments, if any segment is left.
                while (index > 0)
                {
                    yield return constructor(segments, startIndex, index);
                    startIndex = index + 1;
                    index = Array.FindIndex(segments, startIndex, DoesSegmentEndTransaction);
                }

                if (startIndex < segments.Length)
                {
                    yield return constructor(segments, startIndex, segments.Length);
                }
            }
        }
    }
}
