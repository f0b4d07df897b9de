/*
 * Describes a view registration: its id, its view-model type and its cache mode.
 */
using System;


namespace Pritebex.Toolkit.Navigability {
    public interface IViewRegistration {
        string Id { get; }
        Type ViewModelType { get; }
        string CacheMode { get; }
    }

}
