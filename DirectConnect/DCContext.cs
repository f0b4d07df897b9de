/*
 * Drives the supplicant and turns its callbacks into state-machine events, keeping the states as a
 * stack of state and context pairs. Callbacks are posted to the captured synchronization context,
 * where they update the peer list or fire group events; FireEvent enters an event only when its
 * type is registered for the top state. Scanning over a connection or a hosted group pushes a
 * state that StopScanning pops again, while GoTo clears the whole stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using DCWpaSupplicantLib;
using Pritebex.DCWlan;

namespace DirectConnect
{
    /// <summary>
    /// The state machine over the wpa_supplicant library. The library calls back on its own threads;
    /// every callback is posted to the synchronization context the constructor runs on, so states
    /// and peers change on that thread only.
    /// </summary>
    public sealed class DCContext : IDCContext, IDisposable
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// Never empty after construction: GoTo leaves exactly one entry, and only StartScanning
        /// pushes more, a scanning state over P2PConnected or P2PHosted.
        /// </summary>
        private readonly Stack<KeyValuePair<DCState, object>> _states = new Stack<KeyValuePair<DCState, object>>();
        private readonly DCP2PDeviceSetImpl _peers = new DCP2PDeviceSetImpl();
        private readonly WlanVInterface _wlanVInterface = new WlanVInterface();
        /// <summary>
        /// Captured on the thread that builds the context, the UI thread in App.OnStartup;
        /// supplicant callbacks and wizard events run there.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;
        private readonly DCWpaSupplicant _supplicant;

        public DCContext(DCWpaSupplicant supplicant)
        {
            _supplicant = supplicant;
            _synchronizationContext = SynchronizationContext.Current;

            _supplicant.DeviceFound += device => Post(() => _peers.Update(device));
            _supplicant.DeviceLost += address => Post(() => _peers.Remove(address));
            // The interface name is stored before the event fires, so a handler of
            // DCP2PGroupStartedEvent can read it from WlanVInterface.
            _supplicant.GroupStarted += group => Post(() =>
            {
                _wlanVInterface.hostInterface = group.ifname;
                FireEvent<DCP2PGroupStartedEvent>(new P2PProfile { goMode = group.go });
            });
            _supplicant.GroupRemoved += ifname => Post(() => FireEvent<DCP2PGroupRemovedEvent>());
            _supplicant.StationConnected += (ifname, peer) => Post(() => FireEvent<DCP2PPeerJoinedEvent>());

            GoTo(DCState.P2PEnabled);
        }

        public DCState State
        {
            get { return _states.Peek().Key; }
        }

        public void GoTo(DCState state, object context = null)
        {
            _states.Clear();
            _states.Push(new KeyValuePair<DCState, object>(state, context));
        }

        public void GoBack(DCState state)
        {
            // Pops until the named state is on top; when it is not in the stack, the stack empties
            // and Peek throws InvalidOperationException.
            while (_states.Peek().Key != state)
            {
                _states.Pop();
            }
        }

        public T GetStateContext<T>() where T : class
        {
            return _states.Peek().Value as T;
        }

        public void FireEvent<E>(object payload = null) where E : DCEventBase, new()
        {
            var state = State;
            // Only attributes declared on E itself count; DCP2PPeerJoinedEvent fired in P2PHosted
            // is dropped, since it is registered for P2PHostedConnecting alone.
            var registrations = typeof(E).GetCustomAttributes(typeof(DCStateRegistrationAttribute), false);
            if (registrations.Cast<DCStateRegistrationAttribute>().Any(r => r.State == state))
            {
                new E { Context = this }.Enter(payload);
            }
        }

        public void FireWizardEvent<E>(object payload) where E : DCEventBase, new()
        {
            // Posted, so it runs after the current event handler returns, and no state check
            // applies.
            Post(() => new E { Context = this }.Enter(payload));
        }

        public WlanVInterface WlanVInterface
        {
            get { return _wlanVInterface; }
        }

        public DCWpaSupplicant Supplicant
        {
            get { return _supplicant; }
        }

        public ReadOnlyObservableCollection<DCP2PDevice> Peers
        {
            get { return _peers.Devices; }
        }

        /// <summary>
        /// On top of a connection or a hosted group the scan is a state of its own, with the same
        /// context. No scan runs while a connect is in progress.
        /// </summary>
        public void StartScanning()
        {
            var state = State;
            if (state == DCState.P2PConnected)
            {
                // The scanning state reuses the context below it, so GetStateContext still finds
                // it and StopScanning can return to it.
                _states.Push(new KeyValuePair<DCState, object>(DCState.P2PConnectedScanning, _states.Peek().Value));
            }
            else if (state == DCState.P2PHosted)
            {
                _states.Push(new KeyValuePair<DCState, object>(DCState.P2PHostedScanning, _states.Peek().Value));
            }

            // Uses the state read before any push; during a connect, join or hosted connect
            // nothing is pushed and no find starts.
            if (state != DCState.P2PConnecting
                && state != DCState.P2PJoining
                && state != DCState.P2PHostedConnecting)
            {
                _supplicant.Find();
            }
        }

        public void StopScanning()
        {
            _supplicant.StopFind();

            var state = State;
            if (state == DCState.P2PConnectedScanning)
            {
                GoBack(DCState.P2PConnected);
            }
            else if (state == DCState.P2PHostedScanning)
            {
                GoBack(DCState.P2PHosted);
            }
        }

        public void QuickConnect(DCP2PDevice device)
        {
            Connect(device, p2p_wps_method.PBC, null);
        }

        public string ConnectUsingRandomPin(DCP2PDevice device)
        {
            var pin = CreateRandomPin();
            Connect(device, p2p_wps_method.PIN_DISPLAY, pin);
            return pin;
        }

        /// <summary>
        /// A peer that owns a group is joined; any other is asked to form one.
        /// </summary>
        private void Connect(DCP2PDevice device, p2p_wps_method method, string pin)
        {
            var join = device.isNetworkHost;
            var connectingContext = new DCP2PConnectingContext(device);
            // The state and its context are entered before the request, so events posted later
            // find the connecting state and the target device.
            GoTo(join ? DCState.P2PJoining : DCState.P2PConnecting, connectingContext);
            _supplicant.Connect(device.p2pDeviceAddress.GetAddressBytes(), method, pin, join);
        }

        /// <summary>
        /// Seven random digits and the WPS check digit.
        /// </summary>
        private static string CreateRandomPin()
        {
            // Zero to 9999999; leading zeros stay, because the result is padded.
            var pin = _random.Next(10000000);

            var accum = 0;
            for (var value = pin; value > 0; value /= 100)
            {
                // Weights units by 3 and tens by 1, two digits per pass; 1234567 gives 27, 19, 11
                // and 3, summing to 60.
                accum += 3 * (value % 10) + (value / 10) % 10;
            }
            // The outer modulo turns 10 into 0: accum 60 gives checksum 0 and the PIN 12345670.
            var checksum = (10 - accum % 10) % 10;
            return (pin * 10 + checksum).ToString("D8", CultureInfo.InvariantCulture);
        }

        private void Post(Action action)
        {
            _synchronizationContext.Post(state => action(), null);
        }

        public void Dispose()
        {
            _supplicant.Dispose();
        }
    }
}
