/*
 * Declares lookups of localization resource dictionaries by id and reference assembly, plus a text
 * flow direction.
 */
using System.Windows;
using System.Reflection;


namespace Pritebex.Toolkit
{
    public interface IResourceLoader
    {
        ResourceDictionary GetLocalizationResource(string id, Assembly referenceAssembly);
        ResourceDictionary GetLocalizationResource(string id, string referenceAssemblyName);

        FlowDirection FlowDirection { get; }
    }
}
