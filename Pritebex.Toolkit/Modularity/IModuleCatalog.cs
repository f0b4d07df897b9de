using System.Collections.Generic;


namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Defines a module catalog that loads a list of module credits.
    /// </summary>
    public interface IModuleCatalog
    {
        /// <summary>Initializes the module catalog.</summary>
        void Initialize();

        /// <summary>
        /// Gets a collection of <see cref="ModuleCredit"/> instances.
        /// </summary>
        IEnumerable<ModuleCredit> Modules { get; }
    }
}
