using System;
using System.Collections.Generic;
using System.Linq;
using DCWpaSupplicantLib;
using DirectConnect;
using Xunit;

namespace Wcct.Tests.DirectConnect
{
    /// <summary>
    /// Connections between two contexts over the wpa_supplicant stand-in, as the pages start them.
    /// </summary>
    [Collection("Ports")]
    public class DCContextTests
    {
        [Fact]
        public void PushButtonOnBothSidesHostsOnTheHigherIntentAndConnectsTheOther()
        {
            using (var bed = new DCTestbed())
            {
                // The GO intents 7 and 3 decide the roles: the higher intent, a, is expected to
                // host, and b to join as a client.
                var a = bed.CreateContext("pbc-a", 7);
                var b = bed.CreateContext("pbc-b", 3);
                var peerB = bed.Find(a, "pbc-b");
                var peerA = bed.Find(b, "pbc-a");

                a.QuickConnect(peerB);
                b.QuickConnect(peerA);
                // Each side reports its own result through the wizard, so the pump waits for two
                // results before checking the states.
                bed.Pump(() => bed.Wizard.Results.Count() == 2);

                Assert.Equal(DCState.P2PHosted, a.State);
                Assert.Equal(DCState.P2PConnected, b.State);
                var results = bed.Wizard.Results.ToList();
                Assert.All(results, r => Assert.Equal(DCP2PConnectResultState.Success, r.State));
                // Each result names the other side as its target, so the sorted names are exactly
                // both contexts.
                Assert.Equal(new[] { "pbc-a", "pbc-b" }, results.Select(r => r.Target.name).OrderBy(n => n));
                // Results reach the wizard only as state passed to calls for the scanning page.
                Assert.All(bed.Wizard.Calls, c => Assert.Equal("ScanningView", c.Item2));
                Assert.False(string.IsNullOrEmpty(a.WlanVInterface.hostInterface));
                Assert.False(string.IsNullOrEmpty(b.WlanVInterface.hostInterface));
            }
        }

        [Fact]
        public void RandomPinConnectsWhenThePeerEntersItAndFailsOtherwise()
        {
            using (var bed = new DCTestbed())
            {
                var a = bed.CreateContext("pin-a", 7);
                // The phone is a bare supplicant, not a context, so the testbed does not dispose
                // it, and the finally block does.
                var phone = new DCWpaSupplicant("pin-phone", "10-0050F204-5", 3);
                try
                {
                    var peerPhone = bed.Find(a, "pin-phone");

                    // A wrong PIN ends the connect as failed and enables the context again.
                    var pin = a.ConnectUsingRandomPin(peerPhone);
                    Assert.Matches("^[0-9]{8}$", pin);
                    Assert.Equal(DCState.P2PConnecting, a.State);
                    // Changing only the first digit always gives a different PIN: "13572468"
                    // becomes "23572468", and any PIN not starting with '1' gets '1'.
                    var wrongPin = (pin[0] == '1' ? "2" : "1") + pin.Substring(1);
                    phone.Connect(a.Supplicant.DeviceAddress, p2p_wps_method.PIN_KEYPAD, wrongPin, false);
                    // The failed result is reported before the context returns to P2PEnabled, so
                    // two pumps are needed, one for each.
                    bed.Pump(() => bed.Wizard.Results.Count() == 1);
                    bed.Pump(() => a.State == DCState.P2PEnabled);
                    Assert.Equal(DCP2PConnectResultState.Failed, bed.Wizard.Results.Last().State);

                    // The right PIN connects.
                    pin = a.ConnectUsingRandomPin(peerPhone);
                    phone.Connect(a.Supplicant.DeviceAddress, p2p_wps_method.PIN_KEYPAD, pin, false);
                    bed.Pump(() => bed.Wizard.Results.Count() == 2);
                    Assert.Equal(DCP2PConnectResultState.Success, bed.Wizard.Results.Last().State);
                    Assert.Equal("pin-phone", bed.Wizard.Results.Last().Target.name);
                    Assert.Equal(DCState.P2PHosted, a.State);
                }
                finally
                {
                    phone.Dispose();
                }
            }
        }

        [Fact]
        public void AConnectThePeerNeverAnswersFailsAfterTheTimeout()
        {
            using (var bed = new DCTestbed())
            {
                var a = bed.CreateContext("silent-a", 7);
                // The second context is only there to be found. It never starts a connect, so a's
                // group formation can only end through the 300 ms timeout, well within Pump's
                // 5-second limit.
                bed.CreateContext("silent-b", 3);
                a.Supplicant.FormationTimeout = TimeSpan.FromMilliseconds(300);
                var peerB = bed.Find(a, "silent-b");

                a.QuickConnect(peerB);
                bed.Pump(() => bed.Wizard.Results.Count() == 1);
                bed.Pump(() => a.State == DCState.P2PEnabled);

                Assert.Equal(DCP2PConnectResultState.Failed, bed.Wizard.Results.Single().State);
            }
        }

        [Fact]
        public void AClientLeavingEndsTheGroupOfTheScanningOwner()
        {
            using (var bed = new DCTestbed())
            {
                var a = bed.CreateContext("leave-a", 7);
                var b = bed.CreateContext("leave-b", 3);
                var peerB = bed.Find(a, "leave-b");
                var peerA = bed.Find(b, "leave-a");
                a.QuickConnect(peerB);
                b.QuickConnect(peerA);
                bed.Pump(() => a.State == DCState.P2PHosted && b.State == DCState.P2PConnected);
                // Scanning while hosting puts a into P2PHostedScanning, a state of its own, rather
                // than leaving the group.
                a.StartScanning();
                Assert.Equal(DCState.P2PHostedScanning, a.State);

                var statesOfA = new List<DCState>();
                b.Supplicant.GroupRemove(b.WlanVInterface.hostInterface);
                // The observer records a's state after each callback, but only when it changed, so
                // the list holds the sequence of distinct states.
                bed.Pump(() => a.State == DCState.P2PEnabled && b.State == DCState.P2PEnabled,
                    () => { if (statesOfA.LastOrDefault() != a.State) statesOfA.Add(a.State); });

                // Once the scanning states are set aside, a is expected to go back to P2PHosted
                // before it becomes P2PEnabled, not to jump straight from scanning to enabled.
                Assert.Equal(new[] { DCState.P2PHosted, DCState.P2PEnabled }, statesOfA.Where(s => s != DCState.P2PHostedScanning).ToArray());
            }
        }
    }
}
