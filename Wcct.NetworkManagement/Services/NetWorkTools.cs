/*
 * Builds a System.Timers.Timer whose Elapsed handler posts the callback to the given
 * SynchronizationContext, so the callback runs on that context's thread rather than on the timer's
 * thread.
 */
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Wcct.NetworkManagement.Services
{
    public class NetWorkTools
    {
        public static Timer CreateTimter(SynchronizationContext SynchronizationContext, int timespan, SendOrPostCallback callbackfunc, bool IsEnabled)
        {
            Timer timer = new Timer(timespan);
            timer.Interval = timespan;
            timer.Enabled = IsEnabled;

            timer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                SynchronizationContext.Post(callbackfunc, null);
            };

            return timer;

        }

    }
}
