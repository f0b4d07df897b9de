/*
 * Flat string dictionary read from and written to XML as one child element per key, named after
 * the key with the value as its text, with typed lookup through GetProperty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Pritebex.Toolkit.Modularity {
	[Serializable, XmlRoot("Properties")]
	public class ModuleProperties : IXmlSerializable, IModuleProperties {
		public XmlSchema GetSchema() {
			return null;
		}

		public void ReadXml(XmlReader reader) {
			if (reader == null || reader.IsEmptyElement) {
				return;
			}

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				var key = reader.Name;
				reader.ReadStartElement();
				var value = reader.ReadString();
				reader.ReadEndElement();
				// A repeated element name makes Dictionary.Add throw ArgumentException.
				_data.Add(key, value);
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer) {
			if (writer == null) {
				return;
			}

			foreach (var pair in _data) {
				writer.WriteStartElement(pair.Key);
				writer.WriteValue(pair.Value);
				writer.WriteEndElement();
			}
		}

		public T GetProperty<T>(String key, T fallback) {
			String text = null;
			if (_data.TryGetValue(key, out text)) {
				// Example: stored text "30" read as GetProperty<int>("Timeout", 10) gives 30. The
				// fallback is used only when the key is missing; unparsable text throws instead.
				return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			return fallback;
		}

		private readonly Dictionary<String, String> _data = new Dictionary<String, String>();
	}
}
