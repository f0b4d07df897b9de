/*
 * Declares a per-id view check and view loading by id or tag, each load taking two callbacks.
 */
using System;


namespace Pritebex.Toolkit.Navigability
{
    public interface INavigationContentLoader
    {
        bool CanLoadView(string viewId);
        void LoadView(string viewId, Action viewLoading, Action<object> viewLoaded);
        void LoadViewsFromTag(string tag, Action viewLoading, Action<object> viewLoaded);
    }
}
