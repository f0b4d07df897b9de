using System.Threading;

namespace Wcct.Tests
{
    /// <summary>Runs posted callbacks at once, on the thread that posts them.</summary>
    public sealed class InlineSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            d(state);
        }
    }
}
