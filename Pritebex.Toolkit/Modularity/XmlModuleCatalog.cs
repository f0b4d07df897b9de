using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Reads the module credits from an XML file: a Modules element of ModuleCredit elements.</summary>
	public class XmlModuleCatalog : IModuleCatalog
	{
		private readonly String _path;
		private List<ModuleCredit> _modules = new List<ModuleCredit>();

		/// <summary>Initializes an instance of XmlModuleCatalog with the path of the file.</summary>
		public XmlModuleCatalog(String path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			_path = path;
		}

		/// <summary>Reads the file; the credits keep the order of the file.</summary>
		public void Initialize()
		{
			var serializer = new XmlSerializer(typeof(List<ModuleCredit>), new XmlRootAttribute("Modules"));
			// Read from a stream: over an XmlReader of default settings the indentation breaks
			// ModuleProperties.ReadXml.
			using (Stream stream = File.OpenRead(_path))
			{
				_modules = (List<ModuleCredit>)serializer.Deserialize(stream);
			}
		}

		/// <summary>Gets the module credits read by Initialize.</summary>
		public IEnumerable<ModuleCredit> Modules
		{
			get { return _modules; }
		}
	}
}
