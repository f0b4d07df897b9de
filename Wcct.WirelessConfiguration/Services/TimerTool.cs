/*
 * Builds a System.Timers.Timer whose Elapsed handler posts the callback to the supplied
 * SynchronizationContext. The callback therefore runs through that context rather than on the pool
 * thread that raises Elapsed.
 */
using System.Timers;
using System.Threading;

namespace Wcct.WirelessConfiguration.Services
{
    public static class TimerTool
    {
        public static System.Timers.Timer CreateTimter(SynchronizationContext SynchronizationContext, int timespan, SendOrPostCallback callbackfunc, bool IsEnabled)
        {
            System.Timers.Timer timer = new System.Timers.Timer(timespan);
            timer.Interval = timespan;
            timer.Enabled = IsEnabled;
            timer.Elapsed += (sender, e) =>
            {
                // Post queues the call asynchronously and passes null as state, so the callback
                // always receives null.
                SynchronizationContext.Post(callbackfunc, null);
            };

            return timer;
        }
    }
}
