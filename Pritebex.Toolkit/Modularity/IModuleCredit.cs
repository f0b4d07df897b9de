namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// A module credit provides information to open and initialize a module.
    /// </summary>
    public interface IModuleCredit
    {
        /// <summary>
        /// Gets the source of the module credit.
        /// </summary>
        string Source { get; }
        /// <summary>
        /// Gets a description of the module credit.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Gets the properties of the module credit.
        /// </summary>
        IModuleProperties Properties { get; }
    }
}
