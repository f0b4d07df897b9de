namespace Pritebex.Toolkit
{
    /// <summary>
    /// Device notification codes those can be received when a device is arrived or removed.
    /// </summary>
    public enum DeviceNotificationCode : int
    {
        /// <summary>
        /// A device or piece of media has been inserted and is now available.
        /// </summary>
        Arrival = 0x8000,

        /// <summary>
        /// Request permission to remove a device or piece of media. Any application can deny this request and cancel the removal.
        /// </summary>
        QueryRemove = 0x8001,

        /// <summary>
        /// Request to remove a device or piece of media has been canceled.
        /// </summary>
        QueryRemoveFailed = 0x8002,

        /// <summary>
        /// Indicates that a device or piece of media is being removed. This message is only sent if previous request has been failed and the device is still actually being removed.
        /// </summary>
        RemovePending = 0x8003,

        /// <summary>
        /// A device or piece of media has been physically removed or canceled removal but request has been failed so the device actually was removed.
        /// </summary>
        RemoveComplete = 0x8004,

        /// <summary>
        /// A device-specific event has occurred.
        /// </summary>
        TypeSpecific = 0x8005,
    }
}
