/*
 * At module start, one instance each of five services is created and registered with ServiceKit.
 * Three are keyed by interface type and two by their concrete class. Every instance is constructed
 * here at module initialization rather than on first lookup.
 */
using System.Windows;

using Pritebex.Toolkit.Modularity;
using Pritebex.Toolkit.Navigability;
using Pritebex.Toolkit;

using Wcct.WirelessConfiguration.Views;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration
{
    [ModuleRegistration("WirelessConfiguration")]
    public class WirelessConfigurationModule : IModuleAware
    {
        public void Initialize(IModuleProperties properties)
        {
            ServiceKit.Register<StartStopAwic>(new StartStopAwic());
            ServiceKit.Register<IWirelessConfigurationProxy>(new WirelessConfigurationProxy());
            ServiceKit.Register<ISynopsisOperationMgr>(new SynopsisOperationMgr());
            ServiceKit.Register<IAwicMgrProxy>(new AwicMgrProxy());
            ServiceKit.Register<WCTrayDataSynchronizer>(new WCTrayDataSynchronizer());
        }
    }
}
