namespace Pritebex.Toolkit
{
    /// <summary>
    /// Represents the method that handles a device notification.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void DeviceNotificationEventHandler(object sender, DeviceNotificationEventArgs e);
}
