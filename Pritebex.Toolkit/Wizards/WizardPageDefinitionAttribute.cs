/*
 * Marks a class as a wizard page with an Id, an optional view-model type and a settable CacheMode
 * string. It is allowed once per class, and the one-argument constructor leaves ViewModelType
 * null.
 */
namespace Pritebex.Toolkit.Wizards
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class WizardPageDefinitionAttribute : Attribute, IWizardPageDefinition
    {
        public WizardPageDefinitionAttribute(string id)
        {
            Id = id;
        }

        public WizardPageDefinitionAttribute(string id, Type viewModelType)
        {
            Id = id;
            ViewModelType = viewModelType;
        }

        public string Id { get; private set; }

        public Type ViewModelType { get; private set; }

        public string CacheMode { get; set; }
    }
}
