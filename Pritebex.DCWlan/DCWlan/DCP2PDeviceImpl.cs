// This class is a DCP2PDevice Impl.  All Impl is knwon to DCP2PDevice, 
// but is not knwon specifically by the abstract 'DCP2PDevice'.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;

using System.Runtime.InteropServices;
using Pritebex.DCWiFiDisplay;
using DCWpaSupplicantLib;

namespace Pritebex.DCWlan
{
	internal partial class DCP2PDeviceImpl : DCP2PDevice
	{
		// members available to the DCP2PDeviceSetImpl
		protected PhysicalAddress _p2pDevAddr; // device address
		protected PhysicalAddress _p2pOwner;   // device of the Piconet owner
		protected PhysicalAddress _networkOwner;
			
		protected List<PhysicalAddress> v_macs;  // physical addresses on network
			
		protected Int64 _startTime; // in case we like to track how long we've been around
		protected Int64 _lastTime; // last time we seen this device
			
		protected string _name; // from description
		protected DCDeviceType _type; // from description
		protected Boolean _go;		// the peer is the GO of its group
		protected Int32 _configMethod;	// capablities

		protected string _ssid; // ssid of network
		protected string _model;
		protected string _modelNum;
		protected string _serialNum;
		protected string _manufacturer;

		protected byte[] _displayIEs;   // Wfd Information Elements

		// Container that holds the services, read only
		protected ReadOnlyObservableCollection<string> r_upnpServices;
		// List of services
		public ObservableCollection<string> _upnpServices;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description"></param>
		public DCP2PDeviceImpl(string description)
		{
			// When p2p_dev_addr is missing or badly formed, the parse exception is swallowed and
			// the address is PhysicalAddress.None, so Equals and GetHashCode still work.
			string s = null;
            s = Utils.SubStringNameValuePair(description, "p2p_dev_addr", '=');

			try
			{
				// Colons are turned into dashes because PhysicalAddress.Parse expects a form such
				// as 02-00-00-00-00-01.
				_p2pDevAddr = PhysicalAddress.Parse(s.ToUpper().Replace(':', '-'));
			}
			catch (Exception)
			{
				_p2pDevAddr = PhysicalAddress.None;
			}
            _name = Utils.SubStringNameValuePair(description, "name", '=');

            s = Utils.SubStringNameValuePair(description, "pri_dev_type", '=');
			
			// Without a pri_dev_type the category is Unknown, since SetTypeFromWPS would fail on a
			// null string.
			if(string.IsNullOrEmpty(s))
				_type = DCDeviceType.DC_DeviceUnknown;
			else
				_type = SetTypeFromWPS(s);
            
			_startTime = 0; // in case we like to track how long we've been around
			_lastTime = 0; // last time we seen this device
            
            v_macs = new List<PhysicalAddress>();
			
			_upnpServices = new ObservableCollection<string>();
			r_upnpServices = new ReadOnlyObservableCollection<string>(_upnpServices);
		}
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="address"></param>
		public DCP2PDeviceImpl(PhysicalAddress address)
		{
			_p2pDevAddr = address;
            
			_name = "";

			_type = DCDeviceType.DC_DeviceUnknown;
            
			_startTime = 0; // in case we like to track how long we've been around
			_lastTime = 0; // last time we seen this device
            
            v_macs = new List<PhysicalAddress>();
			
			_upnpServices = new ObservableCollection<string>();
			r_upnpServices = new ReadOnlyObservableCollection<string>(_upnpServices);
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="d"></param>
        public DCP2PDeviceImpl(tag_p2p_device d)
		{
			v_macs = new List<PhysicalAddress>();

			// The interface address is stored as the first entry in the list of network addresses.
			v_macs.Add(new PhysicalAddress(d.interface_addr));

			// this is the device address
			_p2pDevAddr = new PhysicalAddress(d.p2p_device_addr);
			// assume the name is in UTF8 so convert to UTF-16
			// this is the friendly name
			_name = UTF8OctetsToString(d.device_name);

			_p2pOwner = new PhysicalAddress(d.member_in_go_dev);
			_networkOwner = new PhysicalAddress(d.member_in_go_iface);
            
			// If the device is a group owner, it becomes its own owner, replacing the
			// member_in_go_dev value.
			_go = ((d.group_capab & Convert.ToUInt32(GroupCapability.Go)) != 0);
			if(_go == true)
			{
				_p2pOwner = new PhysicalAddress(d.p2p_device_addr);
			}

            if (string.IsNullOrEmpty(d.oper_ssid) == false)
				_ssid = d.oper_ssid;
            else
				_ssid = "";
            
			_lastTime = d.last_seen;

			_configMethod = d.config_methods;

			_type = SetTypeFromWPS(d.pri_dev_type);

			_upnpServices = new ObservableCollection<string>();
			r_upnpServices = new ReadOnlyObservableCollection<string>(_upnpServices);

			_model = UTF8OctetsToString(d.model_name);
			_manufacturer = UTF8OctetsToString(d.manufacturer);
			_modelNum = UTF8OctetsToString(d.model_number);
			_serialNum = UTF8OctetsToString(d.serial_number);

			// An empty IE array is stored as null, so the DCWFDInfo property returns null instead
			// of an empty parse.
			if(null != d.displayIEs && 0 < d.displayIEs.Length)
			{
				_displayIEs = d.displayIEs;
			}
			else
				_displayIEs = null;

		}

        /// <summary>
        /// sets the device category 
        /// </summary>
        /// <param name="wpsType"></param>
        /// <returns></returns>
		public static DCDeviceType SetTypeFromWPS(string wpsType)
		{
			string[] wps = null;
			DCDeviceType type = DCDeviceType.DC_DeviceUnknown;

			// A null string throws here; callers check for empty strings before calling.
			wps = wpsType.Split(new char[]{'-'});
            
			if(null != wps && wps.Length == 3)
			{
				if(wps[0] == "1")
				{
					// Computer
					type = DCDeviceType.DC_DeskTop;
					if(wps[2] == "5" || wps[2] == "8")
					{
						// computer, PC
						// computer, laptop
						type = DCDeviceType.DC_Notebook;
					}
				}

				if(wps[0] == "2")
				{
					// peripheral
					type = DCDeviceType.DC_InputDevice;
				}

				if(wps[0] == "3")
				{
					// printer, scanner, or fax
					type = DCDeviceType.DC_Printer;
				}
				if(wps[0] == "4")
				{
					// camera
					type = DCDeviceType.DC_Camera;
				}
				if(wps[0] == "5")
				{
					// storage
					type = DCDeviceType.DC_Storage;
				}
				if(wps[0] == "6")
				{
					// network infrastructure
					type = DCDeviceType.DC_NetworkInfrastructure;
				}
				if(wps[0] == "7")
				{
					// two way TV/IPTV
					type = DCDeviceType.DC_Display;
				}
				if(wps[0] == "8")
				{
					// multimedia thingy
					type = DCDeviceType.DC_MediaDevice;
				}
				if(wps[0] == "9")
				{
					// Gaming renderings thing
					type = DCDeviceType.DC_GameConsole;
				}
				if(wps[0] == "10")
				{
					// telephone
					type = DCDeviceType.DC_SmartPhone;
				}
				if(wps[0] == "11")
				{
					// audio player
					type = DCDeviceType.DC_Mp3Player;
				}
			}
			
			return type;
		}
		public virtual string Description
		{
			get
			{
				return _name;
			}
		}

		public virtual PhysicalAddress Address
		{
			get
			{
				return _p2pDevAddr;
			}
		}

		public virtual DCDeviceType Category
		{
			get
			{
				return _type;
			}
		}

		public virtual PhysicalAddress p2pDeviceAddress
		{
			get
			{
				return _p2pDevAddr;
			}
		}

		public virtual PhysicalAddress HostAddress
		{
			get
			{
				return _p2pOwner;
			}
		}

		public virtual PhysicalAddress HostNetworkAddress
		{
			get
			{
				return _networkOwner;
			}
		}

		public virtual bool isNetworkHost
		{
			[return: MarshalAs(UnmanagedType.U1)]
            get
			{
				return _go;
			}
		}

		public virtual string networkSSID
		{
			get
			{
				return _ssid;
			}
		}

		public virtual string name
		{
			get
			{
				return _name;
			}
		}

		public virtual DCDeviceType type
		{
			get
			{
				return _type;
			}
		}

		public virtual Int64 StartTime
		{
			get
			{
				return _startTime;
			}
		}

		public virtual Int64 LastTime
		{
			get
			{
				return _lastTime;
			}
		}

		public virtual List<PhysicalAddress> networkAddresses
		{
			get
			{
                return v_macs;
			}
		}

		public virtual bool configMethodSupportStaticPin
		{
			[return: MarshalAs(UnmanagedType.U1)]
            get
			{
				// Each config-method property tests a single bit of the WPS config_methods mask.
				return ((_configMethod & Convert.ToInt32(DCP2PMethodType.DCP2PMethodStaticPin)) != 0 ? (true) : (false));
			}
		}

		public virtual bool configMethodSupportPBC
		{
			[return: MarshalAs(UnmanagedType.U1)]
            get
			{
				return ((_configMethod & Convert.ToInt32(DCP2PMethodType.DCP2PMethodPBC)) != 0 ? (true) : (false));
			}
		}

		public virtual bool configMethodSupportDisplayPin
		{
			[return: MarshalAs(UnmanagedType.U1)]
            get
			{
				return ((_configMethod & Convert.ToInt32(DCP2PMethodType.DCP2PMethodDisplayPin)) != 0 ? (true) : (false));
			}
		}

		public virtual bool configMethodSupportEnterPin
		{
            [return: MarshalAs(UnmanagedType.U1)]
            get
			{
				return ((_configMethod & Convert.ToInt32(DCP2PMethodType.DCP2PMethodUserPin)) != 0 ? (true) : (false));
			}
		}

		/// <summary>
		/// Two devices are equal when they are the same concrete type with the same P2P device
		/// address, which matches GetHashCode.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object o)
		{
			DCP2PDeviceImpl dev = null;
			if((null == o) || (o.GetType() != this.GetType()))
			{
				return false;
			}
			dev = (DCP2PDeviceImpl)o;

			return this.p2pDeviceAddress.Equals(dev.p2pDeviceAddress);
		}

		public override int GetHashCode()
		{
			// A null device address throws here; a failed parse leaves PhysicalAddress.None instead.
			return _p2pDevAddr.GetHashCode();
		}
		
		
		public virtual ReadOnlyObservableCollection<string> UpnpServices
		{
			get
			{
                return r_upnpServices;
			}
		}

		public virtual string model
		{
			get
			{
				return _model;
			}
		}

		public virtual string manufacturer
		{
			get
			{
				return _manufacturer;
			}
		}

		public  virtual string modelNumber
		{
			get
			{
				return _modelNum;
			}
		}

		public  virtual string serialNumber
		{
			get
			{
				return _serialNum;
			}
		}

		/// <summary>
		/// Gets the DCWFDInfo.
		/// </summary>
		/// <value>The DCWFDInfo.</value>
		/// <remarks>Returns null if there is no _displayIEs[]</remarks>
		public virtual Pritebex.DCWiFiDisplay.DCWFDInfoElements DCWFDInfo
		{
			// The IEs are parsed again on every get, so each read returns a new object.
			get
			{
				if(null != _displayIEs)
				{
					return new Pritebex.DCWiFiDisplay.DCWFDInfoElements(_displayIEs);
				}
				else
					return null;
			}
		}
	}
	
}
