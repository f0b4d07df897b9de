namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Provides collection of properties.
    /// </summary>
    public interface IModuleProperties
    {
        /// <summary>
        /// Gets the property associated with the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the property value.</typeparam>
        /// <param name="key">The key of the property value to retrieve.</param>
        /// <param name="fallback">The value to return if the property value could not be retrieved. This value can be null.</param>
        T GetProperty<T>(string key, T fallback);
    }
}
