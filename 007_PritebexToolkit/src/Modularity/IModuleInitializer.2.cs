using System.Reflection;


namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Defines a method to initialize a module assembly.
    /// </summary>
    public interface IModuleInitializer
    {
        /// <summary>
        /// Initializeds the module specified by the module credit.
        /// </summary>
        /// <param name="credit">Specifies where to load the module and how to initialize it.</param>
        void Initialize(IModuleCredit credit);
        /// <summary>
        /// Initializeds the module assembly and associates it with module properties.
        /// </summary>
        /// <param name="moduleAssembly">The module to initialize.</param>
        /// <param name="properties">Module properties to associate with the module.</param>
        void Initialize(Assembly moduleAssembly, IModuleProperties properties);
    }
}
