// Stand-in for the vendor's wpa_supplicant library (DCWpaSupplicantLib) that DirectConnect and
// Pritebex.DCWlan use for Wi-Fi Direct: peer discovery, group formation by push button or PIN, and
// group removal. There is no Wi-Fi hardware here: every DCWpaSupplicant in the process joins one
// shared medium, and each answer is worked out from the live instances on it.

using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace DCWpaSupplicantLib
{
    /// <summary>
    /// One peer as discovery reports it. Addresses are 6 bytes, all zeros when absent; names are
    /// UTF-8 bytes.
    /// </summary>
    public class tag_p2p_device
    {
        public byte[] p2p_device_addr = new byte[6];
        public byte[] interface_addr = new byte[6];
        public byte[] member_in_go_dev = new byte[6];
        public byte[] member_in_go_iface = new byte[6];
        public byte[] device_name = new byte[0];
        public byte[] model_name = new byte[0];
        public byte[] manufacturer = new byte[0];
        public byte[] model_number = new byte[0];
        public byte[] serial_number = new byte[0];
        public byte[] displayIEs;
        public uint group_capab;
        public int config_methods;
        public long last_seen;
        public string oper_ssid;
        public string pri_dev_type;
    }

    public enum p2p_wps_method
    {
        PBC,
        PIN_DISPLAY,
        PIN_KEYPAD
    }

    public class p2p_group
    {
        public string ifname;
        public bool go;
    }

    public sealed class DCWpaSupplicant : IDisposable
    {
        private const uint GroupCapabGo = 0x01;
        // display, push button and keypad
        private const int ConfigMethods = 0x0188;
        private const int MaxGoIntent = 15;

        private static readonly object s_lock = new object();
        private static readonly List<DCWpaSupplicant> s_medium = new List<DCWpaSupplicant>();
        private static int s_lastAddress;
        private static int s_lastInterface;

        private sealed class Group
        {
            public DCWpaSupplicant owner;
            public string ssid;
            public List<DCWpaSupplicant> clients = new List<DCWpaSupplicant>();
        }

        private sealed class PendingConnect
        {
            public byte[] peer;
            public p2p_wps_method method;
            public string pin;
        }

        private readonly string _deviceName;
        private readonly string _priDevType;
        private readonly int _goIntent;
        private readonly byte[] _deviceAddress;

        private bool _finding;
        private bool _disposed;
        private PendingConnect _pending;
        private Timer _timeout;
        private Group _group;   // the group this instance owns or is a client of
        private string _ifname; // this instance's interface in _group

        public event Action<tag_p2p_device> DeviceFound;
        public event Action<byte[]> DeviceLost;
        public event Action<p2p_group> GroupStarted;
        /// <summary>The interface name, or null when a connect formed no group.</summary>
        public event Action<string> GroupRemoved;
        /// <summary>The group owner's interface name and the joined peer's device address.</summary>
        public event Action<string, byte[]> StationConnected;

        public DCWpaSupplicant(string deviceName, string priDevType, int goIntent)
        {
            _deviceName = deviceName;
            _priDevType = priDevType;
            _goIntent = goIntent;
            FormationTimeout = TimeSpan.FromSeconds(120);

            var calls = new List<Action>();
            lock (s_lock)
            {
                int n = ++s_lastAddress;
                _deviceAddress = new byte[] { 0x02, 0x00, 0x00, (byte)(n >> 16), (byte)(n >> 8), (byte)n };
                s_medium.Add(this);
                Announce(calls);
            }
            Run(calls);
        }

        public byte[] DeviceAddress
        {
            get { return (byte[])_deviceAddress.Clone(); }
        }

        /// <summary>How long a connect waits for the peer's matching connect.</summary>
        public TimeSpan FormationTimeout { get; set; }

        /// <summary>
        /// Reports every other device on the medium now, and each one that arrives or changes its
        /// group until StopFind.
        /// </summary>
        public void Find()
        {
            var calls = new List<Action>();
            lock (s_lock)
            {
                _finding = true;
                foreach (var other in s_medium)
                {
                    if (other != this)
                    {
                        var tag = other.ToTag();
                        calls.Add(() => Raise(DeviceFound, tag));
                    }
                }
            }
            Run(calls);
        }

        public void StopFind()
        {
            lock (s_lock)
            {
                _finding = false;
            }
        }

        /// <summary>
        /// Forms a group once the peer connects back with a matching method: PBC with PBC, or a
        /// displayed PIN with the same PIN entered on the keypad. The higher intent owns the group;
        /// a device that already owns one keeps it and the other joins.
        /// </summary>
        public void Connect(byte[] peer, p2p_wps_method method, string pin, bool join)
        {
            var calls = new List<Action>();
            lock (s_lock)
            {
                ClearPending();
                _pending = new PendingConnect { peer = (byte[])peer.Clone(), method = method, pin = pin };

                var other = Lookup(peer);
                if (other != null && other._pending != null && SameAddress(other._pending.peer, _deviceAddress))
                {
                    Form(other, calls);
                }
                else
                {
                    var pending = _pending;
                    _timeout = new Timer(state => OnTimeout(pending), null, FormationTimeout, Timeout.InfiniteTimeSpan);
                }
            }
            Run(calls);
        }

        /// <summary>Drops a connect that is still waiting, without any event.</summary>
        public void Cancel()
        {
            lock (s_lock)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Leaves the group on the named interface. An owner takes its clients with it; the last
        /// client leaving ends the group.
        /// </summary>
        public bool GroupRemove(string ifname)
        {
            var calls = new List<Action>();
            lock (s_lock)
            {
                if (_group == null || _ifname != ifname)
                {
                    return false;
                }
                Leave(calls);
            }
            Run(calls);
            return true;
        }

        public void Dispose()
        {
            var calls = new List<Action>();
            lock (s_lock)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
                ClearPending();
                s_medium.Remove(this);
                if (_group != null)
                {
                    Leave(calls);
                }
                var address = DeviceAddress;
                foreach (var other in s_medium)
                {
                    var target = other;
                    calls.Add(() => Raise(target.DeviceLost, address));
                }
            }
            Run(calls);
        }

        // ---- all below runs with s_lock held; the events are queued in calls and run after it

        private void Form(DCWpaSupplicant other, List<Action> calls)
        {
            DCWpaSupplicant owner;
            if (_group != null && _group.owner == this)
                owner = this;
            else if (other._group != null && other._group.owner == other)
                owner = other;
            else if (_goIntent == MaxGoIntent && other._goIntent == MaxGoIntent)
                owner = null;
            else
                // on equal intents the device that connected first owns the group
                owner = (_goIntent > other._goIntent) ? this : other;

            if (owner == null || Matches(_pending, other._pending) == false)
            {
                ClearPending();
                other.ClearPending();
                calls.Add(() => Raise(GroupRemoved, (string)null));
                calls.Add(() => Raise(other.GroupRemoved, (string)null));
                return;
            }
            ClearPending();
            other.ClearPending();

            var client = (owner == this) ? other : this;
            var group = owner._group;
            if (group == null)
            {
                group = new Group { owner = owner, ssid = "DIRECT-" + s_lastInterface.ToString("X2") + "-" + owner._deviceName };
                owner._group = group;
                owner._ifname = NewInterfaceName();
            }
            client._group = group;
            client._ifname = NewInterfaceName();
            group.clients.Add(client);

            var ownerGroup = new p2p_group { ifname = owner._ifname, go = true };
            var clientGroup = new p2p_group { ifname = client._ifname, go = false };
            var ownerIfname = owner._ifname;
            var clientAddress = client.DeviceAddress;
            calls.Add(() => Raise(owner.GroupStarted, ownerGroup));
            calls.Add(() => Raise(client.GroupStarted, clientGroup));
            calls.Add(() => Raise(owner.StationConnected, ownerIfname, clientAddress));
            owner.Announce(calls);
            client.Announce(calls);
        }

        private static bool Matches(PendingConnect a, PendingConnect b)
        {
            if (a.method == p2p_wps_method.PBC || b.method == p2p_wps_method.PBC)
                return a.method == b.method;
            return a.method != b.method && a.pin == b.pin;
        }

        private void Leave(List<Action> calls)
        {
            var group = _group;
            var changed = new List<DCWpaSupplicant>();
            if (group.owner == this)
            {
                foreach (var client in group.clients)
                {
                    RemoveFromGroup(client, calls);
                    changed.Add(client);
                }
                group.clients.Clear();
                RemoveFromGroup(this, calls);
            }
            else
            {
                group.clients.Remove(this);
                RemoveFromGroup(this, calls);
                if (group.clients.Count == 0)
                {
                    RemoveFromGroup(group.owner, calls);
                }
            }
            changed.Add(this);
            if (group.owner != this)
                changed.Add(group.owner);
            foreach (var d in changed)
            {
                d.Announce(calls);
            }
        }

        private static void RemoveFromGroup(DCWpaSupplicant d, List<Action> calls)
        {
            var ifname = d._ifname;
            d._group = null;
            d._ifname = null;
            calls.Add(() => Raise(d.GroupRemoved, ifname));
        }

        private void OnTimeout(PendingConnect pending)
        {
            var calls = new List<Action>();
            lock (s_lock)
            {
                if (_pending != pending)
                {
                    return;
                }
                ClearPending();
                calls.Add(() => Raise(GroupRemoved, (string)null));
            }
            Run(calls);
        }

        private void ClearPending()
        {
            _pending = null;
            if (_timeout != null)
            {
                _timeout.Dispose();
                _timeout = null;
            }
        }

        /// <summary>Reports this device, as it is now, to every other device that is finding.</summary>
        private void Announce(List<Action> calls)
        {
            if (_disposed)
                return;
            var tag = ToTag();
            foreach (var other in s_medium)
            {
                if (other != this && other._finding)
                {
                    var target = other;
                    calls.Add(() => Raise(target.DeviceFound, tag));
                }
            }
        }

        private tag_p2p_device ToTag()
        {
            var tag = new tag_p2p_device();
            tag.p2p_device_addr = DeviceAddress;
            tag.device_name = Encoding.UTF8.GetBytes(_deviceName ?? "");
            tag.pri_dev_type = _priDevType;
            tag.config_methods = ConfigMethods;
            tag.last_seen = DateTime.UtcNow.Ticks;
            if (_group != null)
            {
                tag.interface_addr = InterfaceAddress(_deviceAddress);
                if (_group.owner == this)
                {
                    tag.group_capab = GroupCapabGo;
                    tag.oper_ssid = _group.ssid;
                }
                else
                {
                    tag.member_in_go_dev = _group.owner.DeviceAddress;
                    tag.member_in_go_iface = InterfaceAddress(_group.owner._deviceAddress);
                }
            }
            return tag;
        }

        private static byte[] InterfaceAddress(byte[] deviceAddress)
        {
            var a = (byte[])deviceAddress.Clone();
            a[0] |= 0x04;
            return a;
        }

        private static string NewInterfaceName()
        {
            return "p2p-wlan0-" + (s_lastInterface++);
        }

        private static DCWpaSupplicant Lookup(byte[] address)
        {
            foreach (var d in s_medium)
            {
                if (SameAddress(d._deviceAddress, address))
                    return d;
            }
            return null;
        }

        private static bool SameAddress(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        // ---- run without the lock

        private static void Run(List<Action> calls)
        {
            foreach (var call in calls)
            {
                call();
            }
        }

        private static void Raise<T>(Action<T> handler, T arg)
        {
            if (handler != null)
                handler(arg);
        }

        private static void Raise<T1, T2>(Action<T1, T2> handler, T1 arg1, T2 arg2)
        {
            if (handler != null)
                handler(arg1, arg2);
        }
    }
}
