/*
 * Class-level attribute, at most one per class, that registers a class under a category with its
 * view type. OrderIndex is optional; it is set by a named argument and defaults to 0.
 */
using System;
using Pritebex.Toolkit.Extensibility;

namespace DirectConnect
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PropertiesRegistrationAttribute : RegistrationAttribute, IPropertiesRegistration
    {
        public PropertiesRegistrationAttribute(string category, Type viewType)
        {
            this.Category = category;
            this.ViewType = viewType;
        }

        public string Category { get; private set; }

        public Type ViewType { get; private set; }

        public int OrderIndex { get; set; }
    }
}
