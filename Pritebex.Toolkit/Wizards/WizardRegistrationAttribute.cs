namespace Pritebex.Toolkit.Wizards
{
    using System;

    /// <summary>
    /// Placed on a wizard page's view model: the page id and the view that shows it. CacheMode is
    /// a FactoryCacheMode name; none means None.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class WizardRegistrationAttribute : Attribute
    {
        public WizardRegistrationAttribute(string id, Type viewType)
        {
            Id = id;
            ViewType = viewType;
        }

        public string Id { get; private set; }

        public Type ViewType { get; private set; }

        public string CacheMode { get; set; }
    }
}
