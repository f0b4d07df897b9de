/*
 * Defines a wizard page by its id, view-model type and cache mode.
 */
using System;

namespace Pritebex.Toolkit.Wizards {
    public interface IWizardPageDefinition {
        string Id { get; }
        Type ViewModelType { get; }
        string CacheMode { get; }
    }
}
