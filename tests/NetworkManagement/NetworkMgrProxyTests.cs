/*
 * Tests NetworkMgrProxy in two ways. One runs over a real loopback connection on the control port,
 * where PortRecorder acts as the server and keeps each raw message. The other feeds hand-built
 * event bytes straight into OnReceiveIpcData. The receive tests give the proxy an inline
 * synchronization context, so list edits are done before the call returns. Every proxy is made
 * through NewProxy, and Dispose closes each one's private channel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Pritebex.Remoting;
using Wcct.NetworkManagement;
using Xunit;

namespace Wcct.Tests.NetworkManagement
{
    /// <summary>The server end of port 7000, recording what the clients send.</summary>
    internal sealed class PortRecorder : IPodIpcObserver
    {
        /// <summary>
        /// Filled on the channel's thread and drained by Next on the test thread.
        /// </summary>
        public readonly BlockingCollection<byte[]> Received = new BlockingCollection<byte[]>();

        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            // Copies the native buffer out at once; the pointer is not kept after the call.
            var bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, (int)dataSize);
            Received.Add(bytes);
        }

#pragma warning disable 618
        /// <summary>
        /// Skips messages with other command ids. Each wait allows 10 seconds for the next message,
        /// so the timeout is thrown only when nothing more arrives in that time.
        /// </summary>
        public FolksyCommand Next(string commandId)
        {
            byte[] bytes;
            while (Received.TryTake(out bytes, 10000))
            {
                var command = Json.Parse<FolksyCommand>(bytes);
                if (command.CommandId == commandId)
                    return command;
            }
            throw new TimeoutException(commandId + " never arrived");
        }
#pragma warning restore 618
    }

    [Collection("Ports")]
    public class NetworkMgrProxyTests : IDisposable
    {
        private readonly List<NetworkMgrProxy> _proxies = new List<NetworkMgrProxy>();

        /// <summary>
        /// The proxy keeps its channel for the program's life and has no way to close it; a test
        /// must, or Mono waits at exit for the channel's threads.
        /// </summary>
        internal static void Close(NetworkMgrProxy proxy)
        {
            // Reads the private _ipc field by reflection, so renaming that field breaks every test
            // in this class here.
            var field = typeof(NetworkMgrProxy).GetField("_ipc", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IDisposable)field.GetValue(proxy)).Dispose();
        }

        public void Dispose()
        {
            _proxies.ForEach(Close);
        }

        private NetworkMgrProxy NewProxy()
        {
            var proxy = new NetworkMgrProxy();
            _proxies.Add(proxy);
            return proxy;
        }

        [Fact]
        public void Connects_asks_for_the_status_and_sends_commands()
        {
            var proxy = NewProxy();
            var changes = 0;
            proxy.IsAvailbleChanged += (s, e) => Interlocked.Increment(ref changes);
            // The proxy is not available before any server listens on the port.
            Assert.False(proxy.IsAvailable);

            var server = new PortRecorder();
            using (PodIpc.CreateTcpIpc(NetworkMgrProxy.EDVAC_IPC_CONTROL_PORT, false, server))
            {
                // The first GET_STATUS must carry source "WCCT".
                Assert.Equal("WCCT", server.Next("GET_STATUS").Source);
                Assert.True(SpinWait.SpinUntil(() => proxy.IsAvailable, 10000));
                // Exactly one availability change. The counter uses Interlocked because the event
                // may fire off the test thread.
                Assert.Equal(1, changes);

                var guid = Guid.NewGuid();
                proxy.SetRadioStatus(new Adapter.RadioStatus { bOnRadioStaus = false, guid = guid });
                // Data is JSON text whose field names follow Adapter.RadioStatus, including
                // bOnRadioStaus as spelled there.
                var data = JObject.Parse(server.Next("SET_RADIO_STATUS").Data);
                Assert.False((bool)data["bOnRadioStaus"]);
                Assert.Equal(guid, (Guid)data["guid"]);
            }
        }

        private NetworkMgrProxy ProxyWith(params string[] guids)
        {
            var proxy = NewProxy();
            // An inline context, so list updates the proxy posts happen inside OnReceiveIpcData.
            proxy.SynchronizationContext = new InlineSynchronizationContext();
            foreach (var guid in guids)
                proxy.NetworkList.Add(new Adapter { Guid = guid, Name = "old " + guid });
            return proxy;
        }

#pragma warning disable 618
        private static void Receive(NetworkMgrProxy proxy, string eventId, string data)
        {
            // Wraps the data in a FolksyEvent from source "AWiCMgr" and serializes it with
            // Json.Arrayfy before handing it to the byte overload.
            Receive(proxy, Json.Arrayfy(new FolksyEvent(eventId) { Source = "AWiCMgr", Data = data }));
        }
#pragma warning restore 618

        private static void Receive(NetworkMgrProxy proxy, byte[] bytes)
        {
            // OnReceiveIpcData takes a native pointer, so the bytes go into unmanaged memory,
            // which is freed in finally once the call returns.
            var buffer = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, buffer, bytes.Length);
                proxy.OnReceiveIpcData(buffer, (uint)bytes.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static string Names(ObservableCollection<Adapter> list)
        {
            // For example, rows named eth0 and wlan0 give "eth0,wlan0".
            return string.Join(",", list.Select(a => a.Name));
        }

        [Fact]
        public void Refresh_replaces_the_list()
        {
            var proxy = ProxyWith("a");
            var rows = new List<Adapter> { new Adapter { Guid = "b", Name = "eth0" }, new Adapter { Guid = "c", Name = "wlan0" } };
            // Row "a" disappears: the list is replaced as a whole, not merged.
            Receive(proxy, "REFRESH", Json.Stringfy(rows));
            Assert.Equal("eth0,wlan0", Names(proxy.NetworkList));
        }

        [Fact]
        public void AddRow_replaces_the_row_with_the_same_guid_or_appends()
        {
            var proxy = ProxyWith("a", "b");
            // The list starts as [a, b]. Row a is replaced in place, keeping position 0 with its
            // new name and RadioState Off, and c is appended, giving "new a,old b,new c".
            Receive(proxy, "ADD_ROW", Json.Stringfy(new Adapter { Guid = "a", Name = "new a", RadioState = "Off" }));
            Receive(proxy, "ADD_ROW", Json.Stringfy(new Adapter { Guid = "c", Name = "new c" }));
            Assert.Equal("new a,old b,new c", Names(proxy.NetworkList));
            Assert.Equal("Off", proxy.NetworkList[0].RadioState);
        }

        [Fact]
        public void RemoveRow_removes_the_first_row_with_the_bare_guid()
        {
            var proxy = ProxyWith("a", "b", "a");
            proxy.NetworkList[2].Name = "second a";
            // The data is the bare guid "a", not JSON. From [a, b, a] only the first a is removed,
            // giving "old b,second a".
            Receive(proxy, "REMOVE_ROW", "a");
            Assert.Equal("old b,second a", Names(proxy.NetworkList));
        }

        [Fact]
        public void Unknown_events_and_bad_messages_change_nothing()
        {
            var proxy = ProxyWith("a");
            // An unknown event id, a message that is not JSON, and ADD_ROW with bad data must all
            // leave the list as "old a" without throwing out of Receive.
            Receive(proxy, "SET_POPUPS", "a");
            Receive(proxy, System.Text.Encoding.UTF8.GetBytes("{ not json"));
            Receive(proxy, "ADD_ROW", "{ not json");
            Assert.Equal("old a", Names(proxy.NetworkList));
        }
    }
}
