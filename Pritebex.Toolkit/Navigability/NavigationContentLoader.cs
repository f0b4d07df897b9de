namespace Pritebex.Toolkit.Navigability
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using Pritebex.Toolkit.Extensibility;
    using Pritebex.Toolkit.Modularity;

    /// <summary>
    /// Provides services to locate content resource and inject into suppporting content control..
    /// </summary>
    /// <QualityBand>Preview</QualityBand>
    public class NavigationContentLoader : INavigationContentLoader, IRegistrationBehavior
    {
        /// <summary>
        /// View ids are matched case-insensitively. Registering a second view with an id already in
        /// use throws from Add.
        /// </summary>
        private readonly NavigationViewFactroyCollection _registry = new NavigationViewFactroyCollection();

        /// <summary>
        /// Registers a view factory for the supplied registration.
        /// </summary>
        /// <param name="registration">The registration.</param>
        public void Setup(Registration registration)
        {
            // Registrations without a view attribute, or whose predicate rejects them, are skipped
            // without any error.
            NavigationViewMetadata metadata = TryToCreateViewMetadata(registration);
            if (metadata != null)
            {
                Factory<FrameworkElement, NavigationViewMetadata> factory =
                    new Factory<FrameworkElement, NavigationViewMetadata>(
                        (arg) => CreateViewFromViewMetadata(arg),
                        metadata);

                _registry.Add(factory);
            }
        }

        /// <summary>
        /// Executes the behavior with supplied arguments.
        /// </summary>
        /// <param name="args">The arguments supplied to behavior instance by the services subsystem.</param>
        public void Run(object args)
        {
        }

        private static NavigationViewMetadata TryToCreateViewMetadata(Registration registration)
        {
            // SingleOrDefault throws if a registration carries more than one
            // ViewRegistrationAttribute.
            ViewRegistrationAttribute registrationAttribute = (ViewRegistrationAttribute)registration.Attributes.SingleOrDefault((at) => at is ViewRegistrationAttribute);
            if (registrationAttribute != null)
            {
                IRegistrationPredicate predicate = registrationAttribute as IRegistrationPredicate;
                if (predicate != null && !predicate.Match())
                {
                    return null;
                }

                ViewSortHintAttribute sortHintAttribute = null;
                ViewTagsAttribute tagAttribute = null;

                // Only the first sort-hint attribute and the first tags attribute are used. The
                // loop stops once both have been found.
                foreach (object attr in registration.Attributes)
                {
                    if (sortHintAttribute == null)
                    {
                        sortHintAttribute = attr as ViewSortHintAttribute;
                    }

                    if (tagAttribute == null)
                    {
                        tagAttribute = attr as ViewTagsAttribute;
                    }

                    if (tagAttribute != null && sortHintAttribute != null)
                    {
                        break;
                    }
                }

                return new NavigationViewMetadata(
                    registrationAttribute.Id,
                    registration.SourceType,
                    registrationAttribute.ViewModelType,
                    tagAttribute != null ? tagAttribute.Tags : null,
                    sortHintAttribute != null ? sortHintAttribute.Hint : null,
                    registrationAttribute.CacheMode);
            }

            return null;
        }

        private static FrameworkElement CreateViewFromViewMetadata(NavigationViewMetadata metadata)
        {
            // The view type needs a public parameterless constructor and must derive from
            // FrameworkElement, or the cast fails.
            FrameworkElement viewInstance = (FrameworkElement)Activator.CreateInstance(metadata.ViewType);
            if (metadata.ViewModelType != null)
            {
                // The view model is created here before the view is returned, so the view's
                // constructor cannot see its DataContext.
                object viewData = Activator.CreateInstance(metadata.ViewModelType);
                viewInstance.DataContext = viewData;
            }

            return viewInstance;
        }

        /// <summary>
        /// Checks if the view can be located by view id.
        /// </summary>
        /// <param name="viewId">The view id to look for.</param>
        /// <returns>true if could be found, false otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "FxCop isn't smart enough.")]
        public bool CanLoadView(string viewId)
        {
            return _registry.Contains(viewId);
        }

        /// <summary>
        /// Loads and initializes view instance by view id.
        /// </summary>
        /// <param name="viewId">The view id of the view being loaded.</param>
        /// <param name="viewLoading">The method to call while searching for the view.</param>
        /// <param name="viewLoaded">The method to call with view instance as parameter when it is found.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "FxCop isn't smart enough.")]
        public void LoadView(string viewId, Action viewLoading, Action<object> viewLoaded)
        {
            if (viewLoading == null)
            {
                throw new ArgumentNullException("viewLoading");
            }

            if (viewLoaded == null)
            {
                throw new ArgumentNullException("viewLoaded");
            }

            // An unknown id makes the indexer throw KeyNotFoundException here, outside the try
            // block, so viewLoaded is never called for it.
            Factory<FrameworkElement, NavigationViewMetadata> factory = _registry[viewId];

            object view = null;
            try
            {
                viewLoading();
                view = factory.GetOrCreateView();
            }
            catch (Exception ex)
            {
                // When a view fails to load, viewLoaded receives null after the error is traced,
                // so callers must handle a null view.
                Tracing.Error("NavigationContentLoader.LoadView: Unable to load view: {0}, Error: {1}", factory.Metadata, ex);
            }
            viewLoaded(view);
        }

        /// <summary>
        /// Loads and initializes views tagged with the same tag id. Views are loaded in the order of their sort hints.
        /// </summary>
        /// <param name="tag">Tag id to look for.</param>
        /// <param name="viewLoading">The method to call while searching for the view.</param>
        /// <param name="viewLoaded">The method to call with view instance as parameter when it is found.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "FxCop isn't smart enough.")]
        public void LoadViewsFromTag(string tag, Action viewLoading, Action<object> viewLoaded)
        {
            if (viewLoading == null)
            {
                throw new ArgumentNullException("viewLoading");
            }

            if (viewLoaded == null)
            {
                throw new ArgumentNullException("viewLoaded");
            }

            // Sort hints are strings compared with the default comparer, so "10" sorts before "9".
            // Views without a hint come first, and tags match without regard to case.
            var candidates = _registry.Where(f => f.Metadata.ContainsTag(tag)).OrderBy(f => f.Metadata.SortHint);

            foreach (Factory<FrameworkElement, NavigationViewMetadata> factory in candidates)
            {
                // A failure in one view does not stop the remaining tagged views from loading.
                // Each failure yields one viewLoaded(null) call.
                try
                {
                    viewLoading();
                    viewLoaded(factory.GetOrCreateView());
                }
                catch (Exception ex)
                {
                    viewLoaded(null);
                    Tracing.Error("NavigationContentLoader.LoadViewsFromTag: Unable to load view: {0}, Error: {1}", factory.Metadata, ex);
                }
            }
        }
    }
}
