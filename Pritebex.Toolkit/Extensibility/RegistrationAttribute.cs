using System;

namespace Pritebex.Toolkit.Extensibility
{
  /// <summary>
  /// Place on types that are used in a scan. Eg a scan for services should place this attribute on service implementations.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class RegistrationAttribute : Attribute
  {
  }
}
