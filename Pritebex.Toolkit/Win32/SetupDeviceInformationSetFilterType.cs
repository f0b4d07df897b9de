/*
 * Flag values combine with bitwise OR to narrow which devices a set includes.
 */
using System;


namespace Pritebex.Toolkit.Win32 {
    [Flags]
    public enum SetupDeviceInformationSetFilterType {
        Default = 1,
        Present = 2,
        AllClasses = 4,
        Profile = 8,
        DeviceInterface = 0x10
    }
}
