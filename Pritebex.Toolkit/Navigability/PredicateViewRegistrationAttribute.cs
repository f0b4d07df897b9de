/*
 * A view registration whose Match method calls a static bool method, named by ExpressionType and
 * Expression, to decide whether the registration matches.
 */
using System;

namespace Pritebex.Toolkit.Navigability
{
  /// <summary>
  /// Declare view information on a view with minimal requirements.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class PredicateViewRegistrationAttribute : ViewRegistrationAttribute, IRegistrationPredicate
  {
    public PredicateViewRegistrationAttribute(string id)
      : base(id)
    {
    }

    public PredicateViewRegistrationAttribute(string id, Type viewModelType)
      : base(id, viewModelType)
    {
    }

    public Type ExpressionType { get; set; }
    public string Expression { get; set; }

    public bool Match()
    {
      if (ExpressionType == null || string.IsNullOrEmpty(Expression))
      {
        return true;
      }

      // With ExpressionType Features and Expression "IsBetaOn", this calls the public static bool
      // Features.IsBetaOn(). A method that is missing, not static, or of another shape makes
      // delegate creation throw.
      var method = ExpressionType.GetMethod(Expression);
      var action = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), method);
      return action.Invoke();
    }
  }
}
