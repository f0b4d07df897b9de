/*
 * Plain data record for a device with its names, type and two MAC addresses.
 */
using System;
using Pritebex.DCWlan;

namespace DirectConnect
{
    public class HistoryDevice
    {

        /// <summary>
        /// Both timestamps start at the local time of construction, not UTC. Any value assigned
        /// later replaces them.
        /// </summary>
        private DateTime _creationTime = DateTime.Now;
        private DateTime _lastAccessTime = DateTime.Now;
        public string DeviceName { get; set; }

        public string FriendlyName { get; set; }

        public DCDeviceType DeviceType { get; set; }

        public string MacAddress { get; set; }

        public string P2PMacAddress { get; set; }

        public DateTime CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }

        public DateTime LastAccessTime
        {
            get { return _lastAccessTime; }
            set { _lastAccessTime = value; }
        }
    }
}
