using System;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Provides ability to Initialize module with module credit initializer.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ModuleRegistrationAttribute : RegistrationAttribute, IModuleRegistration
	{
		/// <summary>Initializes an instance of ModuleRegistrationAttribute with module name.</summary>
		public ModuleRegistrationAttribute(String name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.Name = name;
		}

		/// <summary>Gets registered module name.</summary>
		public String Name { get; private set; }
	}
}
