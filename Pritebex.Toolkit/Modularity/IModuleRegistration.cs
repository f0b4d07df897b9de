namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// A module registration informs the loader to which module they belong.
    /// </summary>
    public interface IModuleRegistration
    {
        /// <summary>
        /// Gets the name of the module the registration belongs to.
        /// </summary>
        string Name { get; }
    }
}
