/*
 * Loads the application's Modules.xml catalog and runs the toolkit ModuleManager on the entry
 * whose source is Wcct.NetworkManagement.dll. It then checks that the module mapped
 * INetworkMgrProxy in the service locator to a NetworkMgrProxy. Afterwards the proxy's channel is
 * closed and ServiceKit reset, so no channel threads or registrations outlive the test.
 */
using System;
using System.IO;
using System.Linq;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Modularity;
using Pritebex.Toolkit.Modularity.Behaviors;
using Wcct.NetworkManagement;
using Xunit;

namespace Wcct.Tests.NetworkManagement
{
    [Collection("Ports")]
    public class NetworkManagementModuleTests
    {
        [Fact]
        public void Wcct_module_catalog_loads_the_module_which_maps_the_proxy()
        {
            // tests/bin/<Configuration>/net48/ -> Wcct/Modules.xml; the module sits beside the tests
            // as it sits beside Wcct.exe.
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Parent.Parent.Parent.FullName;
            var catalog = new XmlModuleCatalog(Path.Combine(root, "Wcct", "Modules.xml"));
            catalog.Initialize();
            // Single fails if the catalog lists this source either zero times or more than once.
            var credit = catalog.Modules.Single(m => m.Source == "Wcct.NetworkManagement.dll");
            var manager = new ModuleManager(new ModuleInitializer(new[] { new ModuleAwareBehavior() }));
            manager.AddModule(credit);
            manager.Run();

            try
            {
                var proxy = ServiceLocator.GetInstance<INetworkMgrProxy>();
                // IsType proves the mapping is to the concrete class, and Close then disposes that
                // proxy's channel.
                NetworkMgrProxyTests.Close(Assert.IsType<NetworkMgrProxy>(proxy));
            }
            finally
            {
                ServiceKit.Close();
            }
        }
    }
}
