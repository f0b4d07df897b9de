/*
 * Serializable module description. The XML serializer handles the concrete Properties, while the
 * explicit interface member exposes it as IModuleProperties and is marked to be ignored.
 */
using System;
using System.Xml.Serialization;

namespace Pritebex.Toolkit.Modularity {
	[Serializable]
	public sealed class ModuleCredit : IModuleCredit {
		public String Source { 
			get;
			set;
		}

		public String Description {
			get;
			set;
		}

		public ModuleProperties Properties {
			get; 
			set;
		}

		[XmlIgnore]
		IModuleProperties IModuleCredit.Properties {
			get {
				return Properties;
			}
		}
	}
}
