/*
 * Exercises WlanHostedNetwork against the wlanapi.dll the tests load, which exports StubWlan_Reset
 * and StubWlan_PeerJoin beside the WLAN calls. Each test resets that library's state in the
 * constructor. It then builds the network through Create, which installs an inline synchronization
 * context so StatusChanged handlers run before the triggering call returns. The tests then check
 * state, settings, secondary keys, error reasons and peers. One test reaches the private client by
 * reflection to use the key overload that the public property does not.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Pritebex.Net;
using Xunit;

namespace Wcct.Tests.Net
{
    /// <summary>The hosted network through the WLAN API stand-in (stubs/wlanapi), whose state is reset for each test.</summary>
    public class WlanHostedNetworkTests
    {
        /// <summary>
        /// Used as the key at Start. SecondaryKeyComesBackWhole expects it to read back unchanged
        /// as a non-passphrase key.
        /// </summary>
        private const string Key = "0123456789abcdef0123456789ABCDEF";

        [DllImport("wlanapi.dll")]
        private static extern void StubWlan_Reset();

        /// <summary>
        /// Hands a 6-byte MAC to the library as a joining peer; JoiningPeerIsListed expects 0 back.
        /// </summary>
        [DllImport("wlanapi.dll")]
        private static extern uint StubWlan_PeerJoin(byte[] mac);

        public WlanHostedNetworkTests()
        {
            // xUnit creates a new instance for each test, so every test starts from reset native
            // state.
            StubWlan_Reset();
        }

        private static WlanHostedNetwork Create(List<WlanHostedNetworkStatusChangedEventArgs> changes = null)
        {
            // Set on the current thread before the network is created, so status changes reach the
            // list synchronously and the asserts right after Start or Stop can see them.
            SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
            var network = new WlanHostedNetwork();
            if (changes != null)
            {
                network.StatusChanged += (s, e) => changes.Add(e);
            }
            return network;
        }

        [Fact]
        public void StartAndStopRunTheNetworkWithOneStatusChangeEach()
        {
            var changes = new List<WlanHostedNetworkStatusChangedEventArgs>();
            using (var network = Create(changes))
            {
                network.Start("DC-Test", Key, 5);

                Assert.Equal(WlanHostedNetworkState.Active, network.Status.State);
                // Start yields exactly one change, and it is for the State property.
                Assert.Equal(WlanHostedNetworkStatusChangedProperty.State, Assert.Single(changes).Property);
                Assert.Equal("DC-Test", network.ConnectionSettings.FriendlySsid);
                Assert.Equal(5u, network.ConnectionSettings.MaxNumberOfPeers);

                network.Stop();

                Assert.Equal(WlanHostedNetworkState.Idle, network.Status.State);
                // Stop adds exactly one more change, whose status already reads Idle.
                Assert.Equal(2, changes.Count);
                Assert.Equal(WlanHostedNetworkState.Idle, changes[1].Status.State);
            }
        }

        [Fact]
        public void StartUnconfiguredAndStopIdleFail()
        {
            using (var network = Create())
            {
                // With no SSID or key configured, Start is expected to fail with native code 1610
                // and reason BadParameters.
                var start = Assert.Throws<WlanHostedNetworkException>(() => network.Start());
                Assert.Equal(1610u, start.NativeErrorCode);
                Assert.Equal(WlanHostedNetworkReason.BadParameters, start.Reason);

                var stop = Assert.Throws<WlanHostedNetworkException>(() => network.Stop());
                // Stopping a network that never started fails with StopBeforeStart and leaves it
                // Idle.
                Assert.Equal(WlanHostedNetworkReason.StopBeforeStart, stop.Reason);
                Assert.Equal(WlanHostedNetworkState.Idle, network.Status.State);
            }
        }

        [Fact]
        public void SecondaryKeyComesBackWhole()
        {
            using (var network = Create())
            {
                // A persistent passphrase, expected to read back with the same text and flags.
                network.SecondaryKey = new WlanHostedNetworkSecondaryKey("password1", true, true);
                var passphrase = network.SecondaryKey;
                Assert.Equal("password1", passphrase.KeyData);
                Assert.True(passphrase.IsPassphrase);
                Assert.True(passphrase.IsPersistent);

                // After Start with Key, the secondary key reads back as Key and not as a
                // passphrase, so Start replaces the passphrase set above.
                network.Start("DC-Test", Key, 5);
                var binary = network.SecondaryKey;
                Assert.Equal(Key, binary.KeyData);
                Assert.False(binary.IsPassphrase);
            }
        }

        [Fact]
        public void KeysSetThroughEitherClientOverloadComeBackWhole()
        {
            using (var network = Create())
            {
                // Start sends only binary keys through the string overload; a passphrase is set on the client itself.
                object client = typeof(WlanHostedNetwork).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(network);
                // Picks the overload by its exact parameter types, since the client has more than
                // one method of this name.
                client.GetType().GetMethod("SetHostedNetworkSecondaryKey", new[] { typeof(string), typeof(bool), typeof(bool) })
                    .Invoke(client, new object[] { "password1", true, true });
                Assert.Equal("password1", network.SecondaryKey.KeyData);

                // A binary key set through the property must also read back unchanged.
                network.SecondaryKey = new WlanHostedNetworkSecondaryKey(Key, false, true);
                Assert.Equal(Key, network.SecondaryKey.KeyData);
            }
        }

        [Fact]
        public void JoiningPeerIsListed()
        {
            var changes = new List<WlanHostedNetworkStatusChangedEventArgs>();
            using (var network = Create(changes))
            {
                network.Start("DC-Test", Key, 5);
                // Drops Start's change so only the join's change is counted.
                changes.Clear();

                Assert.Equal(0u, StubWlan_PeerJoin(new byte[] { 0xa4, 0x5e, 0x60, 0xc2, 0x11, 0x07 }));

                Assert.Equal(WlanHostedNetworkStatusChangedProperty.PeerList, Assert.Single(changes).Property);
                var state = Assert.Single(network.Status.PeerList);
                // The six bytes format as lowercase hex pairs joined by hyphens: 0xa4, 0x5e, 0x60,
                // 0xc2, 0x11, 0x07 gives "a4-5e-60-c2-11-07".
                Assert.Equal("a4-5e-60-c2-11-07", state.MacAddress.ToString());
                Assert.Equal(WlanHostedNetworkPeerAuthState.Authenticated, state.AuthState);
                // Peers lists the same MAC as text, and its IPAddress stays null in this test.
                var peer = Assert.Single(network.Peers);
                Assert.Equal("a4-5e-60-c2-11-07", peer.MacAddress);
                Assert.Null(peer.IPAddress);
            }
        }
    }
}
