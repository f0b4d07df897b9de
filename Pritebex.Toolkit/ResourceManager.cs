/*
 * Static helpers that fetch localized values by a slash path. The values come from dictionaries
 * supplied by the IResourceLoader in ServiceLocator, with the calling assembly as the default.
 * "Dictionary/key" resolves against the caller's assembly, and "Assembly/Dictionary/key" names the
 * assembly explicitly. Any other shape yields default(T). GetImage loads a frozen bitmap by a pack
 * URI built from the caller's assembly.
 */
using System;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pritebex.Toolkit
{
    public static class ResourceManager
    {
        public static T GetLocalization<T>(string target)
        {
            return GetLocalizationResource<T>(target, Assembly.GetCallingAssembly());
        }

        public static string GetLocalizationString(string target)
        {
            return GetLocalizationResource<string>(target, Assembly.GetCallingAssembly());
        }

        public static string GetLocalizationString(string target, params object[] args)
        {
            string format = GetLocalizationResource<string>(target, Assembly.GetCallingAssembly());
            // A null or empty format is returned unformatted. Otherwise, format "{0} items" with
            // argument 3 gives "3 items" in the current culture.
            return string.IsNullOrEmpty(format) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
        }

        public static T ConvertLocalization<T>(string target, object value)
        {
            IValueConverter converter = GetLocalizationResource<IValueConverter>(target, Assembly.GetCallingAssembly());
            // The converter is asked for a string target type, and its result is then cast to T,
            // which throws InvalidCastException if the types differ.
            return (converter == null) ? default(T) : (T)converter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture);
        }

        public static string ConvertLocalizationString(string target, object value)
        {
            IValueConverter converter = GetLocalizationResource<IValueConverter>(target, Assembly.GetCallingAssembly());
            return (converter == null) ? null : converter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture) as string;
        }

        public static ImageSource GetImage(string path)
        {
            var assembly = Assembly.GetCallingAssembly();
            var uri = assembly.GetFullPackUri(path);
            var bi = new BitmapImage();

            bi.BeginInit();
            bi.UriSource = uri;
            bi.EndInit();
            // Freezing makes the bitmap read-only, so it can be shared across threads.
            bi.Freeze();

            return bi;
        }

        private static T GetLocalizationResource<T>(string target, Assembly defaultAssembly)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // Leading slashes are skipped, so "/Strings/Title" gives the dictionary "Strings" and
            // the key "Title". A missing key makes the indexer yield null, which casts to null for
            // reference types but throws when T is a value type.
            string[] tokens = target.Split(new[] { '/' }).SkipWhile(s => string.IsNullOrEmpty(s)).ToArray();
            ResourceDictionary resourceDictionary = null;
            string key = null;
            if (tokens.Length == 2)
            {
                var service = ServiceLocator.GetInstance<IResourceLoader>();
                resourceDictionary = service.GetLocalizationResource(tokens[0], defaultAssembly);
                key = tokens[1];
            }
            else if (tokens.Length == 3)
            {
                var service = ServiceLocator.GetInstance<IResourceLoader>();
                resourceDictionary = service.GetLocalizationResource(tokens[1], tokens[0]);
                key = tokens[2];
            }
            else
            {
                return default(T);
            }
            return (resourceDictionary == null) ? default(T) : (T)resourceDictionary[key];
        }
    }
}
