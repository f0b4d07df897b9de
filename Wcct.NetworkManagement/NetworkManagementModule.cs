/*
 * Registers NetworkMgrProxy as the INetworkMgrProxy implementation when the NetworkManagement
 * module initializes, so later lookups of the interface resolve to it.
 */
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using Pritebex.Toolkit.Modularity;
using Wcct.NetworkManagement.Views;
using Wcct.NetworkManagement.Services;




namespace Wcct.NetworkManagement
{
    [ModuleRegistration("NetworkManagement")]
    public sealed class NetworkManagementModule : IModuleAware
    {
        public void Initialize(IModuleProperties properties)
        {
            ServiceKit.Register<INetworkMgrProxy, NetworkMgrProxy>();
        }
    }
}
