/*
 * Loads each Setting element's Key and Value attributes into a dictionary the first time any value
 * is read or written, then serves reads from that dictionary. Each write updates the dictionary,
 * then rebuilds and saves the whole document, creating the folder if needed. Values are stored as
 * invariant-culture strings and converted back with Convert.ChangeType, so a value should be read
 * as a type its text converts to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Wcct.Infrastructure
{
    /// <summary>
    /// Key/value settings kept in one XML file: &lt;Settings&gt;&lt;Setting Key="..." Value="..."/&gt;&lt;/Settings&gt;.
    /// The file is read on first use and written again on every change.
    /// </summary>
    public sealed class ConfigurationSettings
    {
        /// <summary>
        /// Created when the class is first used; the path lies under the current user's local
        /// application data folder.
        /// </summary>
        private static readonly ConfigurationSettings _default = new ConfigurationSettings(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pritebex", "Wcct", "Settings.xml"));

        private readonly string _path;
        private Dictionary<string, string> _values;

        public ConfigurationSettings(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            _path = path;
        }

        /// <summary>
        /// The program's settings, in %LOCALAPPDATA%\Pritebex\Wcct\Settings.xml.
        /// </summary>
        public static ConfigurationSettings Default
        {
            get
            {
                return _default;
            }
        }

        /// <summary>
        /// Returns defaultValue when the file or the key is missing.
        /// </summary>
        public T GetValueByKey<T>(string key, T defaultValue)
        {
            string text;
            if (Values.TryGetValue(key, out text))
            {
                // Throws when the stored text cannot be converted, for example abc read as int;
                // defaultValue is used only for a missing key.
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        public void SetValueByKey<T>(string key, T value)
        {
            // Invariant culture stores 1.5 as 1.5 on any locale, so ChangeType reads it back the
            // same way.
            Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);

            var document = new XDocument(new XElement("Settings",
                Values.Select(pair => new XElement("Setting", new XAttribute("Key", pair.Key), new XAttribute("Value", pair.Value)))));
            // GetFullPath gives a relative path a directory part, so GetDirectoryName does not
            // return an empty string.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            document.Save(_path);
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(_path))
                    {
                        foreach (XElement setting in XDocument.Load(_path).Root.Elements("Setting"))
                        {
                            // A repeated Key keeps its last Value; a Setting without a Key
                            // attribute yields a null key, which the dictionary indexer rejects
                            // with ArgumentNullException.
                            _values[(string)setting.Attribute("Key")] = (string)setting.Attribute("Value");
                        }
                    }
                }
                return _values;
            }
        }
    }
}
