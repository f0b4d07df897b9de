/*
 * Tests the flags that Synopsis derives from its own state: the connection view flags, IsRadioOn,
 * IsCanRadioAction with its change notifications, the six Rssi bar flags, and the request raised
 * by setting IsRadioOn. Each test builds a fresh Synopsis, sets a few properties and reads the
 * results back. ReadyForRadioAction gives a baseline where a radio action is allowed, and each
 * case changes one field from it.
 */
using System.Collections.Generic;
using System.Linq;
using Pritebex.Toolkit;
using Wcct.WirelessConfiguration.Models;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    public class SynopsisTests
    {
        /// <summary>
        /// Connected sets only IsConnect; Disconnected sets both IsConnect and IsDisconnect;
        /// Connecting sets only IsDisOrConnecting.
        /// </summary>
        [Theory]
        [InlineData(ConnectionState.Connected, true, false, false, false)]
        [InlineData(ConnectionState.Disconnected, true, true, false, false)]
        [InlineData(ConnectionState.Connecting, false, false, true, false)]
        public void ConnectionStateSetsTheViewFlags(ConnectionState state, bool connect, bool disconnect, bool disOrConnecting, bool unknown)
        {
            var synopsis = new Synopsis();
            synopsis.ConnectionState = state;

            Assert.Equal(new[] { connect, disconnect, disOrConnecting, unknown },
                new[] { synopsis.IsConnect, synopsis.IsDisconnect, synopsis.IsDisOrConnecting, synopsis.IsUnkownConnect });
        }

        [Fact]
        public void BackToUnknownShowsTheUnknownState()
        {
            var synopsis = new Synopsis { ConnectionState = ConnectionState.Connected };
            // Going back to Unknown must set IsUnkownConnect and clear IsDisconnect.
            synopsis.ConnectionState = ConnectionState.Unknown;

            Assert.True(synopsis.IsUnkownConnect);
            Assert.False(synopsis.IsDisconnect);
        }

        [Fact]
        public void RadioIsOnOnlyWithTheHelperUpAndBothSwitchesOn()
        {
            // Both switches are on, but without IsBackAppOn the radio doesn't count as on.
            var synopsis = new Synopsis { HardwareStatus = DCRadioState.DC_Radio_On, SoftwareStatus = DCRadioState.DC_Radio_On };
            Assert.False(synopsis.IsRadioOn);

            synopsis.IsBackAppOn = true;
            Assert.True(synopsis.IsRadioOn);

            synopsis.SoftwareStatus = DCRadioState.DC_Radio_Off;
            Assert.False(synopsis.IsRadioOn);
        }

        private static Synopsis ReadyForRadioAction()
        {
            return new Synopsis
            {
                IsBackAppOn = true,
                HardwareStatus = DCRadioState.DC_Radio_On,
                HasPermissionForRadio = true,
            };
        }

        [Fact]
        public void RadioActionNeedsNoLanHoldAndHardwareButtonAndPermission()
        {
            Assert.True(ReadyForRadioAction().IsCanRadioAction);

            var held = ReadyForRadioAction();
            // IsDisableWlan blocks the action while IsLanActive keeps its initial value here;
            // setting IsLanActive false lifts the block, so both are needed.
            held.IsDisableWlan = true;
            Assert.False(held.IsCanRadioAction);
            held.IsLanActive = false;
            Assert.True(held.IsCanRadioAction);

            var hardwareOff = ReadyForRadioAction();
            hardwareOff.HardwareStatus = DCRadioState.DC_Radio_Off;
            Assert.False(hardwareOff.IsCanRadioAction);

            var pending = ReadyForRadioAction();
            // A pending toggle, with canRadioOnOffBtn false, also blocks the action.
            pending.canRadioOnOffBtn = false;
            Assert.False(pending.IsCanRadioAction);

            var noPermission = ReadyForRadioAction();
            noPermission.HasPermissionForRadio = false;
            Assert.False(noPermission.IsCanRadioAction);
        }

        [Fact]
        public void HardwareSwitchReRaisesTheRadioActionAndTheButtons()
        {
            var synopsis = ReadyForRadioAction();
            // CanExecute reads IsCanRadioAction. Changing HardwareStatus must raise
            // PropertyChanged for it and CanExecuteChanged on this command.
            synopsis.RadioOffCommand = new DelegateCommand<object>(o => { }, o => synopsis.IsCanRadioAction);
            var raised = new List<string>();
            synopsis.PropertyChanged += (o, e) => raised.Add(e.PropertyName);
            synopsis.RadioOffCommand.CanExecuteChanged += (o, e) => raised.Add("RadioOffCommand");

            synopsis.HardwareStatus = DCRadioState.DC_Radio_Off;

            Assert.Contains("IsCanRadioAction", raised);
            Assert.Contains("RadioOffCommand", raised);
        }

        [Theory]
        [InlineData(0, -1)]
        [InlineData(1, 1)]
        [InlineData(7, 5)]
        public void RssiShowsOneBar(int rssi, int bar)
        {
            // Rssi 0 lights no bar, 1 lights Rssi_1, and 7 lights only Rssi_5; at most one bar is
            // ever true.
            var synopsis = new Synopsis { Rssi = rssi };
            var bars = new[] { synopsis.Rssi_0, synopsis.Rssi_1, synopsis.Rssi_2, synopsis.Rssi_3, synopsis.Rssi_4, synopsis.Rssi_5 };

            Assert.Equal(bar < 0 ? 0 : 1, bars.Count(b => b));
            if (bar >= 0)
            {
                Assert.True(bars[bar]);
            }
        }

        [Fact]
        public void SettingIsRadioOnRequestsTheToggleOnce()
        {
            var synopsis = new Synopsis();
            int requests = 0;
            synopsis.SetRadioStateAction += (o, e) => requests++;

            // Setting true raises SetRadioStateAction once, but IsRadioOn still reads false, since
            // the helper isn't up and the switches keep their initial values.
            synopsis.IsRadioOn = true;

            Assert.Equal(1, requests);
            Assert.False(synopsis.IsRadioOn);
        }
    }
}
