/*
 * Declares service lookups by type or by string key, some overloads taking a fallback value.
 */
namespace Pritebex.Toolkit
{
    public interface IServiceLocator
    {
        TService GetInstance<TService>();
        TService GetInstance<TService>(TService fallbackValue);

        object GetInstance(string key);
        TService GetInstance<TService>(string key, TService fallbackValue);
    }
}
