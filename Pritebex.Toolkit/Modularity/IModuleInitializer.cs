using System.Reflection;

namespace Pritebex.Toolkit.Modularity
{
	/// <summary>Provides the facility to initialize a specified module.</summary>
	public interface IModuleInitializer
	{
		/// <summary>Initializes a specified module with its credit.</summary>
		/// <param name="credit">The module credit that describes information for module initializing.</param>
		void Initialize(IModuleCredit credit);
		/// <summary>Initializes the module assembly and associates it with module properties.</summary>
		/// <param name="moduleAssembly">The module to initialize.</param>
		/// <param name="properties">Module properties to associate with the module.</param>
		void Initialize(Assembly moduleAssembly, IModuleProperties properties);
	}
}
