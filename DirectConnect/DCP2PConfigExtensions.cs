/*
 * Copies P2P settings field for field between the native config and its managed form. Both
 * directions copy the same fourteen fields, so a new field has to be added to both methods. The
 * device type is converted by casting between the two enum types, which relies on their numeric
 * values matching.
 */
using System;
using Pritebex.DCWlan;

namespace DirectConnect
{
    public static class DCP2PConfigExtensions
    {
        public static ManagedDCP2PConfig ToManagedDCP2PConfig(this DCP2PConfig p2pConfig)
        {
            if (p2pConfig == null)
            {
                throw new ArgumentNullException("p2pConfig");
            }

            var result = new ManagedDCP2PConfig();
            result.devName = p2pConfig.devName;
            result.enabled = p2pConfig.enabled;
            result.go_intent = p2pConfig.go_intent;
            result.listen_channel = p2pConfig.listen_channel;
            result.listen_class = p2pConfig.listen_class;
            result.manufacturer = p2pConfig.manufacturer;
            result.model = p2pConfig.model;
            result.modelNum = p2pConfig.modelNum;
            result.op_channel = p2pConfig.op_channel;
            result.op_class = p2pConfig.op_class;
            result.SerialNum = p2pConfig.SerialNum;
            result.ssidPostfix = p2pConfig.ssidPostfix;
            // The cast keeps the numeric value and does not check it, so a value that the managed
            // enum does not define passes through unchanged.
            result.type = (ManagedDCDeviceType)p2pConfig.type;
            result.wps_method = p2pConfig.wps_method;
            return result;
        }

        public static void Update(this DCP2PConfig p2pConfig, ManagedDCP2PConfig managedP2PConfig)
        {
            if (p2pConfig == null)
            {
                throw new ArgumentNullException("p2pConfig");
            }
            if (managedP2PConfig == null)
            {
                throw new ArgumentNullException("managedP2PConfig");
            }

            // The fields are copied in a different order than in ToManagedDCP2PConfig, but the set
            // of fields is the same.
            p2pConfig.devName = managedP2PConfig.devName;
            p2pConfig.enabled = managedP2PConfig.enabled;
            p2pConfig.wps_method = managedP2PConfig.wps_method;
            p2pConfig.go_intent = managedP2PConfig.go_intent;
            p2pConfig.listen_channel = managedP2PConfig.listen_channel;
            p2pConfig.listen_class = managedP2PConfig.listen_class;
            p2pConfig.manufacturer = managedP2PConfig.manufacturer;
            p2pConfig.model = managedP2PConfig.model;
            p2pConfig.modelNum = managedP2PConfig.modelNum;
            p2pConfig.op_channel = managedP2PConfig.op_channel;
            p2pConfig.op_class = managedP2PConfig.op_class;
            p2pConfig.SerialNum = managedP2PConfig.SerialNum;
            p2pConfig.ssidPostfix = managedP2PConfig.ssidPostfix;
            // The cast back to DCDeviceType is by numeric value, with no check that the value is
            // defined.
            p2pConfig.type = (DCDeviceType)managedP2PConfig.type;
        }
    }
}
