using System;
using System.Globalization;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// The error of a navigation result when no valid request handler is registered under the
    /// requested id.
    /// </summary>
    public class NavigationInvalidHandlerException : Exception
    {
        public NavigationInvalidHandlerException(string handlerId)
            : base(string.Format(CultureInfo.CurrentCulture, "No valid request handler with id '{0}'.", handlerId))
        {
        }
    }
}
