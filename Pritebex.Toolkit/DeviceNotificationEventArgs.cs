namespace Pritebex.Toolkit
{
    using System;

    /// <summary>
    /// Holds the code of a device notification.
    /// </summary>
    public class DeviceNotificationEventArgs : EventArgs
    {
        public DeviceNotificationEventArgs(DeviceNotificationCode code)
        {
            Code = code;
        }

        public DeviceNotificationCode Code { get; private set; }
    }
}
