using System.Reflection;


namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Defines a method to manage a module collection.
    /// </summary>
    public interface IModuleManager
    {
        /// <summary>
        /// Adds the specified <see cref="ModuleCredit"/> to the module collection.
        /// </summary>
        /// <param name="credit">The module credit.</param>
        /// <returns>true if the module credit was added successfully; otherwise, false.</returns>
        bool AddModule(ModuleCredit credit);

        /// <summary>
        /// Adds the specified <see cref="Assembly"/> to the module collection.
        /// </summary>
        /// <param name="moduleAssembly">The module assembly.</param>
        /// <returns>true if the module credit was added successfully; otherwise, false.</returns>
        bool AddModule(Assembly moduleAssembly);

        /// <summary>
        /// Runs the installed modules.
        /// </summary>
        void Run();
    }
}
