using System;
using System.Threading;

namespace DirectConnect
{
    /// <summary>
    /// The context of a formed group, on its virtual interface.
    /// </summary>
    public sealed class DCP2PConnectedContext
    {
        private readonly IDCContext _dc;
        private readonly string _vInterface;
        private readonly SynchronizationContext _synchronizationContext;
        private bool _resetting;

        public DCP2PConnectedContext(IDCContext dc, string vInterface)
        {
            _dc = dc;
            _vInterface = vInterface;
            _synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Removes the group and posts done; returns false while a reset is already running.
        /// </summary>
        public bool TryResetAsync(Action done)
        {
            if (_resetting)
            {
                return false;
            }

            _resetting = true;
            _dc.Supplicant.GroupRemove(_vInterface);
            _synchronizationContext.Post(state =>
            {
                _resetting = false;
                done();
            }, null);
            return true;
        }
    }
}
