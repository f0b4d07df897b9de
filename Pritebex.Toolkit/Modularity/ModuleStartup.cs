/*
 * Decides whether a module may start by checking the version from OSVersion.Value against bounds
 * held as XML child elements of a Startup element. ReadXml fills a name-to-text dictionary, which
 * WriteXml writes back out and Value checks; keys other than the two version bounds are kept but
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>
	/// This class governs if a given module will be loaded or not
	/// </summary>
	[Serializable, XmlRoot("Startup")]
	public sealed class ModuleStartup : IXmlSerializable, IModuleStartup
	{
		private readonly Dictionary<string, string> _conditions = new Dictionary<string, string>();

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// An empty Startup element leaves no conditions, so Value returns true.
			if ((reader == null) || reader.IsEmptyElement) return;

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				var name = reader.Name;
				reader.ReadStartElement();
				var value = reader.ReadString();
				reader.ReadEndElement();

				// A repeated element name makes Add throw.
				_conditions.Add(name, value);
			}
			// Consumes the closing Startup tag, leaving the reader after this element.
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			if (writer == null) return;

			foreach (var kvp in _conditions)
			{
				writer.WriteStartElement(kvp.Key);
				writer.WriteValue(kvp.Value);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns true if this module can be activated based on this objects conditions
		/// </summary>
		public bool Value
		{
			get
			{
				var v = OSVersion.Value.Version;

				foreach (var kvp in _conditions)
				{
					switch (kvp.Key)
					{
						case "MinimumWindowsVersion":
							var minVersion = new Version(kvp.Value);
							// Version treats missing components as lower, so 6.1.7601 passes a
							// minimum of "6.1".
							if (v < minVersion)
								return false;

							break;
						case "MaximumWindowsVersion":
							var maxVersion = new Version(kvp.Value);
							// By the same rule, 6.1.7601 fails a maximum of "6.1".
							if (v > maxVersion)
								return false;

							break;
					}
				}

				return true;
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Startup={0}, Conditions={1}",
				Value,
				string.Join(",", _conditions.Select(kvp => string.Format(CultureInfo.CurrentCulture, "[{0}:{1}]", kvp.Key, kvp.Value))));
		}
	}
}
