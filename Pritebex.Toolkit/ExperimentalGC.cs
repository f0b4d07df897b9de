/*
 * Forces a full collection, waits for pending finalizers, then collects again so objects released
 * by those finalizers are reclaimed too.
 */
using System;

namespace Pritebex.Toolkit
{
    public static class ExperimentalGC
    {
        public static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
