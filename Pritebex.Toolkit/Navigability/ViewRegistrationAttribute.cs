/*
 * An attribute that declares a view's Id and optional view-model type for registration scans. Id
 * and ViewModelType are fixed by the constructor, while CacheMode may be set where the attribute
 * is applied.
 */
using System;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Navigability
{
  /// <summary>
  /// Declare view information on a view
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class ViewRegistrationAttribute : RegistrationAttribute, IViewRegistration
  {
    public ViewRegistrationAttribute(string id)
    {
      Id = id;
    }

    public ViewRegistrationAttribute(string id, Type viewModelType)
    {
      Id = id;
      ViewModelType = viewModelType;
    }

    public string Id { get; private set; }
    
    public Type ViewModelType { get; private set; }

    public string CacheMode { get; set; }
  }
}
