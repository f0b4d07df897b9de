/*
 * Setting the L10N attached property on a FrameworkElement to ';'-separated ids creates or reuses
 * a MergeResourcesBehavior for that element. The helper loads each id's ResourceDictionary through
 * an IResourceLoader and merges it into the application resources, or into the element's own
 * resources when there is no current Application. It then copies the loader's FlowDirection onto
 * the element. The loader comes from ServiceLocator, or is found by scanning the entry assembly
 * (and other assemblies with an entry point) for a loader class. Merged dictionaries are tracked
 * per id by weak references. They are removed when the element unloads and merged again when it
 * loads, with the two event handlers swapping each time.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Pritebex.Toolkit.Behaviors
{
    public static class ResourcesBehavior
    {
        /// <summary>
        /// Each change of this value merges the listed dictionaries and updates the flow direction.
        /// </summary>
        public static readonly DependencyProperty L10NProperty = DependencyProperty.RegisterAttached("L10N", typeof(string), typeof(ResourcesBehavior), new PropertyMetadata(OnLoadLocalizationSmartlyCallback));
        /// <summary>
        /// Private per-element slot holding the helper, so the loader is resolved and Unloaded is
        /// subscribed only once per element.
        /// </summary>
        private static readonly DependencyProperty MergeResourcesBehaviorProperty = DependencyProperty.RegisterAttached("MergeResourcesBehavior", typeof(MergeResourcesBehavior), typeof(ResourcesBehavior));

        public static string GetL10N(DependencyObject obj)
        {
            return (string)obj.GetValue(L10NProperty);
        }

        public static void SetL10N(DependencyObject obj, string value)
        {
            obj.SetValue(L10NProperty, value);
        }

        /// <summary>
        /// Only a FrameworkElement reacts. Example: "Common;Shell/Errors" yields the ids "Common"
        /// and "Shell/Errors".
        /// </summary>
        private static void OnLoadLocalizationSmartlyCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var control = dependencyObject as FrameworkElement;
            if (control != null)
            {
                var behaviour = GetOrCreateMergeResourcesBehavior(control);
                // The property holds ids separated by ';'. A null value is read as no ids.
                var ids = ((string)e.NewValue ?? string.Empty).Split(new[] { ';' });
                behaviour.MergeLocalizationResources(ids);
                behaviour.UpdateFlowDirection();
            }
        }

        /// <summary>
        /// The loader is resolved only when an element gets its first helper; later changes reuse
        /// the stored helper and its loader.
        /// </summary>
        private static MergeResourcesBehavior GetOrCreateMergeResourcesBehavior(FrameworkElement control)
        {
            var behaviour = control.GetValue(MergeResourcesBehaviorProperty) as MergeResourcesBehavior;
            if (behaviour == null)
            {
                var loader = GetResourceLoader();
                behaviour = new MergeResourcesBehavior(control, loader);
                control.SetValue(MergeResourcesBehaviorProperty, behaviour);
            }
            return behaviour;
        }

        /// <summary>
        /// Lookup order is ServiceLocator first, then the entry assembly, then any loaded assembly
        /// with an entry point. It throws InvalidOperationException if every step yields nothing.
        /// </summary>
        private static IResourceLoader GetResourceLoader()
        {
            var loader = ServiceLocator.GetInstance<IResourceLoader>(null);

            if (loader != null)
            {
                return loader;
            }

            // GetEntryAssembly can return null, and the overload below returns null for that case,
            // so the scan continues.
            loader = GetResourceLoader(System.Reflection.Assembly.GetEntryAssembly());
            if (loader != null)
            {
                return loader;
            }

            // The scan stops at the first assembly that yields a loader.
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.EntryPoint != null)
                {
                    loader = GetResourceLoader(a);
                    if (loader != null)
                    {
                        break;
                    }
                }
            }
            if (loader == null)
            {
                throw new InvalidOperationException("Unable to initialize the resource loader.");
            }
            return loader;
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if the assembly has more than one class
        /// implementing IResourceLoader. ServiceLocator is then asked again, so a result appears
        /// only if running that type's static constructor made an instance available there.
        /// </summary>
        private static IResourceLoader GetResourceLoader(System.Reflection.Assembly assembly)
        {
            if (assembly == null)
                return null;
            var loaderType = typeof(IResourceLoader);
            var type = assembly.GetTypes().SingleOrDefault(t => t.IsClass && loaderType.IsAssignableFrom(t));
            if (type != null)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                return ServiceLocator.GetInstance<IResourceLoader>(null);
            }
            return null;
        }

    }

    /// <summary>
    /// Per-element helper that performs the merging, tracking, flow-direction update and the
    /// unload/reload swap for one FrameworkElement.
    /// </summary>
    internal class MergeResourcesBehavior
    {
        private readonly IResourceLoader _resourceLoader;
        private readonly WeakReference _target;
        /// <summary>
        /// Maps each id to a weak reference to the dictionary last merged for it; this is used to
        /// replace that dictionary on a re-merge and to remove it on unload.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, WeakReference> _tracks = new System.Collections.Generic.Dictionary<string, WeakReference>();

        public MergeResourcesBehavior(FrameworkElement control, IResourceLoader resourceManager)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (resourceManager == null)
                throw new ArgumentNullException("resourceManager");

            _resourceLoader = resourceManager;
            _target = new WeakReference(control);

            control.Unloaded += OnTargetControlUnloaded;

        }

        /// <summary>
        /// Empty ids, such as those from a trailing ';', are skipped. Merging an id that is already
        /// tracked removes its previous dictionary first, so repeating the same L10N value does not
        /// stack duplicates. In design mode no assembly is passed to the loader; otherwise the
        /// element type's assembly is used.
        /// </summary>
        public void MergeLocalizationResources(params string[] ids)
        {
            var resources = TargetResources;
            if (resources != null)
            {
                var target = Target;
                var assembly = (target != null && !DesignerProperties.GetIsInDesignMode(target)) ? target.GetType().Assembly : null;

                foreach (var s in ids)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        WeakReference tracked;
                        if (_tracks.TryGetValue(s, out tracked))
                        {
                            resources.MergedDictionaries.Remove(tracked.Target as ResourceDictionary);
                        }
                        var resource = GetLocalizationResource(s, assembly);
                        resources.MergedDictionaries.Add(resource);
                        _tracks[s] = new WeakReference(resource);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, changing nothing, when the element has already been collected.
        /// </summary>
        public bool UpdateFlowDirection()
        {
            var target = Target;
            if (target != null)
            {
                target.FlowDirection = _resourceLoader.FlowDirection;
                return true;
            }
            return false;
        }

        public FrameworkElement Target
        {
            get
            {
                return _target.Target as FrameworkElement;
            }
        }

        /// <summary>
        /// Application-level resources are preferred. The element's own Resources is used only when
        /// there is no current Application or its Resources is null, and null is returned once the
        /// element is gone.
        /// </summary>
        public ResourceDictionary TargetResources
        {
            get
            {
                var target = Target;
                if (target != null)
                {
                    ResourceDictionary resources = Application.Current?.Resources;
                    if (resources == null)
                    {
                        resources = target.Resources;
                    }
                    return resources;
                }
                return null;
            }
        }

        /// <summary>
        /// "key" uses the recommended assembly. "Asm/key" looks up a loaded assembly named Asm
        /// (case-insensitive); if none matches, null is passed to the loader, and two matches make
        /// SingleOrDefault throw. Only leading empty segments are dropped, so "/Asm/key" works but
        /// "Asm//key" has three segments and throws ArgumentException.
        /// </summary>
        private ResourceDictionary GetLocalizationResource(string target, System.Reflection.Assembly recommendedAssembly)
        {
            string[] tokens = target.Split(new[] { '/' });

            var resourceUri = tokens
                .SkipWhile(s => string.IsNullOrEmpty(s))
                .ToArray();

            var defaultAssembly = recommendedAssembly;
            string key;
            if (resourceUri.Length == 1)
            {
                key = resourceUri[0];
            }
            else if (resourceUri.Length == 2)
            {
                var assemblyName = resourceUri[0];
                defaultAssembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(a => string.Compare(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase) == 0);
                key = resourceUri[1];
            }
            else
            {
                throw new ArgumentException("Invalid target uri.");
            }

            return _resourceLoader.GetLocalizationResource(key, defaultAssembly);
        }

        /// <summary>
        /// Removes every tracked dictionary from the merged set but keeps the entries in _tracks.
        /// It then swaps to the Loaded handler, so the dictionaries come back when the element is
        /// shown again.
        /// </summary>
        private void OnTargetControlUnloaded(object sender, RoutedEventArgs e)
        {
            var control = (FrameworkElement)sender;
            var resources = TargetResources;
            foreach (var tracker in _tracks)
            {
                var resource = (ResourceDictionary)tracker.Value.Target;
                resources.MergedDictionaries.Remove(resource);
            }

            control.Unloaded -= OnTargetControlUnloaded;
            control.Loaded += OnTargetControlLoaded;
        }

        /// <summary>
        /// Re-reads the current L10N value, so a value changed while the element was unloaded is
        /// the one merged. It then swaps back to the Unloaded handler.
        /// </summary>
        private void OnTargetControlLoaded(object sender, RoutedEventArgs e)
        {
            var control = (FrameworkElement)sender;
            var localizations = ResourcesBehavior.GetL10N(control);
            // A null L10N value is read as no ids.
            var ids = (localizations ?? string.Empty).Split(new[] { ';' });
            MergeLocalizationResources(ids);

            control.Loaded -= OnTargetControlLoaded;
            control.Unloaded += OnTargetControlUnloaded;
        }
    }
}
