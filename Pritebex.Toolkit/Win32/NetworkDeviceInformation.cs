/*
 * Reads a network adapter's NetCfgInstanceId from the registry path made by appending the driver
 * key to the machine's device-class key. The value is read again on each access. If the key or the
 * value is absent, the result is Guid.Empty.
 */
using System;

namespace Pritebex.Toolkit.Win32
{
    public sealed class NetworkDeviceInformation
    {
        private const string ClassKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Class";

        public NetworkDeviceInformation(string driverKey)
        {
            if (string.IsNullOrEmpty(driverKey))
            {
                throw new ArgumentException("The driver key is invalid", "driverKey");
            }

            DriverKey = driverKey;
        }

        public string DriverKey { get; private set; }

        public Guid CfgInstanceId
        {
            get
            {
                string instanceKey = string.Format("{0}\\{1}",
                                                   ClassKey,
                                                   DriverKey);

                string value = Microsoft.Win32.Registry.GetValue(instanceKey,
                                                                  "NetCfgInstanceId",
                                                                  null) as string;
                if (value == null)
                {
                    return Guid.Empty;
                }

                // A value that is not in GUID form makes the Guid constructor throw
                // FormatException.
                return new Guid(value);
            }
        }
    }
}
