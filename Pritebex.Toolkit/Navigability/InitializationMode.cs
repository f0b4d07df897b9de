/*
 * Two initialization timings: on demand, or as soon as available.
 */
namespace Pritebex.Toolkit.Navigability {
    public enum InitializationMode {
        OnDemand,
        WhenAvailable
    }
}
