/*
 * Holds descriptive strings and an optional URI for a discovered device, copied from a DCFDDevice
 * when the object is constructed. It offers a PropertyChanged event for bindings, and a private
 * helper raises that event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Net.NetworkInformation;

using Pritebex.DCWiFiDisplay;
using DCWpaSupplicantLib;
using DCFDHelper;

namespace Pritebex.DCWlan
{
    public class DCDeviceProperties : INotifyPropertyChanged
	{
		public string name;
		public string friendlyName;
		public string manufacturer;
		public string deviceModel;
		public Uri deviceUri;
		public string category;

		public string uuid;

		internal DCDeviceProperties(DCFDDevice fdDevice)
		{
			Exception e = null;

			this.name = fdDevice.name;
			this.friendlyName = fdDevice.friendlyName;
			this.manufacturer = fdDevice.manufacturer;
			this.deviceModel = fdDevice.deviceModel;
			this.category = fdDevice.catergory;
			this.uuid = fdDevice.uuid;

			try
			{
				// An empty string leaves deviceUri null. A malformed URI, or a null string whose
				// Length access throws, is caught and only written to debug output, also leaving
				// deviceUri null.
				if(fdDevice.deviceUri.Length > 0)
				{
					this.deviceUri = new Uri(fdDevice.deviceUri);
				}
			}
			catch(Exception ex)
			{
				e = ex;
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
		}
		


		#region INotifyPropertyChanged Members

		public virtual event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with the given member name only when a handler is attached.
		/// </summary>
		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion
	}

}
