/*
 * Says whether a request handler change was an addition or a removal.
 */
namespace Pritebex.Toolkit.Navigability {
    public enum NotifyRequestHandlerChangedAction {
        Add,
        Remove
    }

}
