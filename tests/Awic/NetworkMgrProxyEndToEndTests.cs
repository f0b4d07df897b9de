using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Wcct.NetworkManagement;
using Wcct.Tests.NetworkManagement;
using Xunit;

namespace Wcct.Tests.Awic
{
    [Collection("Ports")]
    public class NetworkMgrProxyEndToEndTests
    {
        [Fact]
        public void The_network_page_proxy_gets_the_adapter_list_and_stops_the_manager()
        {
            var expected = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(n => n.Name).ToArray();
            var oldContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
            try
            {
                using (var awicMgr = new AwicProcess(Path.Combine("AWiC", "AWiCMgr.exe")))
                {
                    var proxy = new NetworkMgrProxy();
                    try
                    {
                        var stale = new Adapter { Guid = "stale" };
                        proxy.NetworkList.Add(stale);
                        Assert.True(SpinWait.SpinUntil(() => !proxy.NetworkList.Contains(stale), 10000));
                        Assert.Equal(expected, proxy.NetworkList.Select(a => a.Name));
                        Assert.All(proxy.NetworkList, a => Assert.Equal("On", a.RadioState));

                        proxy.ExitAsync();
                        Assert.True(awicMgr.WaitForExit(10000));
                        Assert.True(SpinWait.SpinUntil(() => !proxy.IsAvailable, 10000));
                    }
                    finally
                    {
                        NetworkMgrProxyTests.Close(proxy);
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
        }
    }
}
