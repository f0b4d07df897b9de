namespace DirectConnect
{
    /// <summary>
    /// Managed mirror of DCDeviceType; the names and their order match, since the two are
    /// cast into each other by numeric value.
    /// </summary>
    public enum ManagedDCDeviceType
    {
        DC_DeviceUnknown,
        DC_DeskTop,
        DC_Notebook,
        DC_InputDevice,
        DC_Printer,
        DC_Camera,
        DC_Storage,
        DC_NetworkInfrastructure,
        DC_Display,
        DC_MediaDevice,
        DC_GameConsole,
        DC_SmartPhone,
        DC_Mp3Player
    }
}
