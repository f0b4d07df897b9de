namespace Pritebex.Toolkit.Navigability
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Pritebex.Toolkit.Extensibility;

    /// <summary>
    ///  This class stores metadata information for navigable views.
    /// </summary>
    /// <QualityBand>Preview</QualityBand>
    internal sealed class NavigationViewMetadata
    {
        private readonly string _id;
        private readonly Type _viewType;
        private readonly Type _viewModelType;
        private readonly string[] _tags;
        private readonly string _sortHint;
        private readonly FactoryCacheMode _cacheMode;

        /// <summary>
        /// Initializes a new instance of the NavigationViewMetadata class.
        /// </summary>
        /// <param name="id">The view id.</param>
        /// <param name="viewType">The type of view being defined.</param>
        /// <param name="viewModelType">The type of view model being defined.</param>
        /// <param name="tags">The list of tags being defined.</param>
        /// <param name="sortHint">The sort hint associated with the view.</param>
        /// <param name="cacheMode">The cahce mode associated with the view.</param>
        public NavigationViewMetadata(string id, Type viewType, Type viewModelType, string[] tags, string sortHint, string cacheMode)
        {
            _id = id;
            _viewType = viewType;
            _viewModelType = viewModelType;
            _tags = tags;
            _sortHint = sortHint;
            // A missing cache mode defaults to Clr. Parsing ignores case, and a name that is not a
            // defined value throws ArgumentException at registration.
            _cacheMode = string.IsNullOrEmpty(cacheMode) ? FactoryCacheMode.Clr : (FactoryCacheMode)Enum.Parse(typeof(FactoryCacheMode), cacheMode, true);
        }

        /// <summary>
        /// Gets the view id.
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the type of view.
        /// </summary>
        public Type ViewType
        {
            get { return _viewType; }
        }

        /// <summary>
        /// Gets the type of view model.
        /// </summary>
        public Type ViewModelType
        {
            get { return _viewModelType; }
        }

        /// <summary>
        /// Gets the sort hint.
        /// </summary>
        public string SortHint
        {
            get { return _sortHint; }
        }

        /// <summary>
        /// Gets the cache mode.
        /// </summary>
        public FactoryCacheMode CacheMode
        {
            get { return _cacheMode; }
        }

        /// <summary>
        /// The method determines if the view tag is included in the list of registred tags.
        /// </summary>
        /// <param name="tag">The tag to look for.</param>
        /// <returns>true if it is in the list, false otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "FxCop isn't smart enough.")]
        public bool ContainsTag(string tag)
        {
            // A view registered without tags never matches any tag, including a null tag.
            return _tags != null && _tags.Contains(tag, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a string representation of metadata.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
        public override string ToString()
        {
            // Tags are printed through the array's ToString, so the type name appears here and not
            // the individual tag values.
            return string.Format(CultureInfo.InvariantCulture, "Id - {0}, ViewType - {1}, ViewModeType - {2}, Tags - {3}, SortHint - {4}", _id, _viewType, _viewModelType, _tags, _sortHint);
        }
    }
}
