/*
 * A process-wide static access point that forwards lookups to one IServiceLocator. SetLocator must
 * run first. Until it does, Current is null, the lookups without a fallback throw
 * InvalidOperationException, and the ones with a fallback return that value.
 */
using System;
using System.Globalization;

namespace Pritebex.Toolkit
{
  public static class ServiceLocator
  {
    public static IServiceLocator Current
    {
      get
      {
        return _locator;
      }
    }

    /// <summary>
    /// This replaces any earlier locator. Null is rejected, so once a locator is set it can't be
    /// unset.
    /// </summary>
    public static void SetLocator(IServiceLocator locator)
    {
      if (locator == null)
      {
        throw new ArgumentNullException("locator");
      }

      _locator = locator;
    }

    public static TService GetInstance<TService>()
    {
      if (_locator != null)
      {
        return _locator.GetInstance<TService>();
      }

      var message = string.Format(CultureInfo.CurrentCulture, "Unable to get instance of {0} from the service locator",
                                  typeof(TService));
      throw new InvalidOperationException(message);
    }

    /// <summary>
    /// The fallback is returned directly when no locator is set, and otherwise it is handed to the
    /// locator.
    /// </summary>
    public static TService GetInstance<TService>(TService fallbackValue)
    {
      if (_locator == null)
      {
        return fallbackValue;
      }

      return _locator.GetInstance<TService>(fallbackValue);
    }

    public static object GetInstance(string key)
    {
      if (_locator != null)
      {
        return _locator.GetInstance(key);
      }

      var message = string.Format(CultureInfo.CurrentCulture, "Unable to get service instance with key '{0}' from the service locator", key);
      throw new InvalidOperationException(message);
    }

    public static TService GetInstance<TService>(string key, TService fallbackValue)
    {
      if (_locator == null)
      {
        return fallbackValue;
      }

      return _locator.GetInstance<TService>(key, fallbackValue);
    }

    private static IServiceLocator _locator;
  }
}
