/*
 * Builds a pack URI from the assembly name and the id, and caches the ResourceDictionary made for
 * each URI, so repeated requests get back the same instance. The flow direction is fixed to left
 * to right.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Pritebex.Toolkit;

namespace Wcct
{
    /// <summary>
    /// Loads the localization dictionary Localization/&lt;id&gt;.xaml compiled into the given
    /// assembly. Each dictionary is loaded once.
    /// </summary>
    internal sealed class ResourceLoader : IResourceLoader
    {
        private readonly Dictionary<Uri, ResourceDictionary> _dictionaries = new Dictionary<Uri, ResourceDictionary>();

        public ResourceDictionary GetLocalizationResource(string id, Assembly referenceAssembly)
        {
            // The assembly's simple name, without version or key, is what the pack URI's component
            // part needs.
            return GetLocalizationResource(id, referenceAssembly.GetName().Name);
        }

        public ResourceDictionary GetLocalizationResource(string id, string referenceAssemblyName)
        {
            var source = new Uri("pack://application:,,,/" + referenceAssemblyName + ";component/Localization/" + id + ".xaml");

            ResourceDictionary dictionary;
            if (!_dictionaries.TryGetValue(source, out dictionary))
            {
                // Setting Source loads the XAML at once. A resource that cannot be found throws
                // here, before anything is cached.
                dictionary = new ResourceDictionary { Source = source };
                _dictionaries.Add(source, dictionary);
            }
            return dictionary;
        }

        public FlowDirection FlowDirection
        {
            get
            {
                return FlowDirection.LeftToRight;
            }
        }
    }
}
