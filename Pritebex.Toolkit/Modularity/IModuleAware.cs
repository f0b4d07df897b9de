namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Defines a method to configure a module with properties.
    /// </summary>
    public interface IModuleAware
    {
        /// <summary>
        /// Initializes the module and associates it with module properties.
        /// </summary>
        /// <param name="properties">Custom module properties to initialize the module with.</param>
        void Initialize(IModuleProperties properties);
    }
}
