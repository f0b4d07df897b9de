/*
 * The outcome of a navigation: its context plus either a nullable result or the exception that
 * stopped it, in which case Result stays null.
 */
using System;

namespace Pritebex.Toolkit.Navigability
{
  public class NavigationResult
  {
    public NavigationResult(NavigationContext context, bool? result)
    {
      Context = context;
      Result = result;
    }

    public NavigationResult(NavigationContext context, Exception error)
    {
      Context = context;
      Error = error;
      Result = null;
    }

    public bool? Result { get; private set; }
    public Exception Error { get; private set; }

    public NavigationContext Context { get; private set; }
  }
}
