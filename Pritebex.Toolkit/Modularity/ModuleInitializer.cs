using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Initializes module from the registrations found in its assembly.</summary>
	public class ModuleInitializer : IModuleInitializer
	{
		/// <summary>
		/// Every behavior sees every registration before any behavior runs. This two-phase order
		/// lets a behavior's Run depend on the full set of registrations.
		/// </summary>
		private readonly IEnumerable<IRegistrationBehavior> _behaviors;

		/// <summary>Initializes an instance of ModuleInitializer with registration behaviors.</summary>
		public ModuleInitializer(IEnumerable<IRegistrationBehavior> behaviors)
		{
			if (behaviors == null)
			{
				throw new ArgumentNullException("behaviors");
			}
			_behaviors = behaviors;
		}

		/// <summary>Initializes module with the specified module credit.</summary>
		/// <param name="credit">
		/// The module credit describes information about module.
		/// </param>
		public void Initialize(IModuleCredit credit)
		{
			if (credit == null)
			{
				throw new ArgumentNullException("credit");
			}

			Assembly assembly = LoadModule(credit);
			Initialize(assembly, credit.Properties);
		}

		/// <summary>Initializes module with the assembly and module properties.</summary>
		/// <param name="moduleAssembly">
		/// The assembly contains types with RegistrationAttribute.
		/// </param>
		/// <param name="properties">
		/// The module properties relative for module initializing.
		/// </param>
		public void Initialize(Assembly moduleAssembly, IModuleProperties properties)
		{
			if (moduleAssembly == null)
			{
				throw new ArgumentNullException("moduleAssembly");
			}
			
			// Registration.Scan collects the RegistrationAttribute registrations declared in
			// moduleAssembly.
			IEnumerable<Registration> registrations = 
				Registration.Scan<RegistrationAttribute>(moduleAssembly);
			foreach (Registration registration in registrations)
			{
				foreach (IRegistrationBehavior behavior in _behaviors)
				{
					behavior.Setup(registration);
				}
			}

			foreach (IRegistrationBehavior behavior in _behaviors)
			{
				// Run is called even when the assembly has no registrations. properties may be
				// null when called directly.
				behavior.Run(properties);
			}
		}

		/// <summary>Loads module assembly with its path relatively to host.</summary>
		private static Assembly LoadModule(IModuleCredit credit)
		{
			String basePath = AppDomain.CurrentDomain.BaseDirectory;
			// Relative sources resolve against the application base directory. An absolute
			// credit.Source replaces the base entirely.
			String pathToAssembly = Path.Combine(basePath, credit.Source);
			// LoadFrom throws if the file is missing or not an assembly. A path that is already
			// loaded returns the same assembly.
			Assembly moduleAssembly = Assembly.LoadFrom(pathToAssembly);
			return moduleAssembly;
		}
	}
}
