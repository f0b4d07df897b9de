using System;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Orders the views of one tag; hints are compared as strings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : RegistrationAttribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
