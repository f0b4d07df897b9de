using System;

namespace DirectConnect
{
    /// <summary>
    /// Field-only serializable mirror of the p2p settings of a host profile.
    /// </summary>
    [Serializable]
    public class ManagedDCP2PConfig
    {
        public string devName;
        public string manufacturer;
        public string model;
        public string modelNum;
        public string SerialNum;
        public string ssidPostfix;
        public bool enabled;
        public int go_intent;
        public int listen_channel;
        public int listen_class;
        public int op_channel;
        public int op_class;
        public int wps_method;
        public ManagedDCDeviceType type;
    }
}
