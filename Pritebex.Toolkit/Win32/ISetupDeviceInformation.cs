/*
 * Read-only description of one device: driver key, service, manufacturer, names and UI number.
 */
namespace Pritebex.Toolkit.Win32 {
    public interface ISetupDeviceInformation {
        string DriverKey { get; }
        string ServiceName { get; }
        string Manufacturer { get; }
        string Description { get; }
        string ObjectName { get; }
        int UINumber { get; }
    }
}
