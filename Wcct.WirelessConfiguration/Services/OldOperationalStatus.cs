namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// Values are implicit, 0 to 5 in declaration order, so inserting or reordering members changes
    /// any stored or compared integer.
    /// </summary>
    internal enum OldOperationalStatus
    {
        /// <summary>
        /// The medium is present but unable to pass packets
        /// either due to device error (switch off, for example)
        /// or possibly due to media errors (Cable disconnected)
        /// </summary>
        NonOperational,

        /// <summary>
        /// The medium is not installed in the machine
        /// </summary>
        Unreachable,

        /// <summary>
        /// The medium is installed in the machine, however
        /// is not currently being used for traffic
        /// </summary>
        Disconnected,

        /// <summary>
        /// The medium is in the process of joining the network
        /// </summary>
        Connecting,

        /// <summary>
        /// Joined the network, however is not exchanging
        /// data at full capability.
        /// </summary>
        Connected,

        /// <summary>
        /// The NIC can exchange bytes on the communications
        /// media.
        /// </summary>
        Operational
    }
}
