using System;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using DCWpaSupplicantLib;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// The peers found so far, one entry per P2P device address.
	/// </summary>
	public sealed class DCP2PDeviceSetImpl
	{
		private ObservableCollection<DCP2PDevice> _devices;
		private ReadOnlyObservableCollection<DCP2PDevice> r_devices;

		public DCP2PDeviceSetImpl()
		{
			_devices = new ObservableCollection<DCP2PDevice>();
			r_devices = new ReadOnlyObservableCollection<DCP2PDevice>(_devices);
		}

		public ReadOnlyObservableCollection<DCP2PDevice> Devices
		{
			get
			{
				return r_devices;
			}
		}

		/// <summary>
		/// A device seen again replaces its old entry in place; a new one is appended.
		/// </summary>
		public void Update(tag_p2p_device d)
		{
			DCP2PDeviceImpl dev = new DCP2PDeviceImpl(d);
			int i = _devices.IndexOf(dev);
			if(i >= 0)
				_devices[i] = dev;
			else
				_devices.Add(dev);
		}

		public void Remove(byte[] address)
		{
			_devices.Remove(new DCP2PDeviceImpl(new PhysicalAddress(address)));
		}
	}
}
