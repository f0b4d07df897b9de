using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Keeps the modules to run, in the order they were added, and runs each once.</summary>
	public class ModuleManager : IModuleManager
	{
		private readonly IModuleInitializer _initializer;
		private readonly List<ModuleEntry> _modules = new List<ModuleEntry>();

		/// <summary>Initializes an instance of ModuleManager with the module initializer.</summary>
		public ModuleManager(IModuleInitializer initializer)
		{
			if (initializer == null)
			{
				throw new ArgumentNullException("initializer");
			}
			_initializer = initializer;
		}

		/// <summary>Adds a module credit unless a credit with the same source is known.</summary>
		public Boolean AddModule(ModuleCredit credit)
		{
			if (credit == null || _modules.Exists(m => m.Credit != null && String.Equals(m.Credit.Source, credit.Source, StringComparison.OrdinalIgnoreCase)))
			{
				return false;
			}
			_modules.Add(new ModuleEntry { Credit = credit });
			return true;
		}

		/// <summary>Adds a module assembly unless it is known.</summary>
		public Boolean AddModule(Assembly moduleAssembly)
		{
			if (moduleAssembly == null || _modules.Exists(m => m.Assembly == moduleAssembly))
			{
				return false;
			}
			_modules.Add(new ModuleEntry { Assembly = moduleAssembly });
			return true;
		}

		/// <summary>Initializes the modules not run yet; a module that fails is logged and the next one runs.</summary>
		public void Run()
		{
			foreach (ModuleEntry module in _modules.ToArray())
			{
				if (module.IsInitialized)
				{
					continue;
				}
				module.IsInitialized = true;
				try
				{
					if (module.Credit != null)
					{
						_initializer.Initialize(module.Credit);
					}
					else
					{
						_initializer.Initialize(module.Assembly, null);
					}
				}
				catch (Exception ex)
				{
					Tracing.Error("ModuleManager.Run: Unable to initialize module: {0}, Error: {1}", module.Credit != null ? module.Credit.Source : module.Assembly.FullName, ex);
				}
			}
		}

		private sealed class ModuleEntry
		{
			public ModuleCredit Credit;
			public Assembly Assembly;
			public Boolean IsInitialized;
		}
	}
}
