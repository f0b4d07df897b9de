/*
 * Enumerations used by the hosted network wrapper. They cover notification codes, network state,
 * reason codes, peer authentication state, and which part of the status triggered a change event.
 */
namespace Pritebex.Net
{
    /// <summary>
    /// WlanHostedNetwork casts the int notification code to this type, so these values must equal
    /// the codes the client delivers.
    /// </summary>
    public enum WlanHostedNetworkNotificationCode
    {
        StateChange = 4096,
        PeerStateChange = 4097,
        RadioStateChange = 4098
    }

    public enum WlanHostedNetworkState : uint
    {
        Unavailable = 0,

        Idle = 1,

        Active = 2
    }

    /// <summary>
    /// Values are implicit, counting from Success = 0 in declaration order, so inserting or
    /// reordering members shifts every later value.
    /// </summary>
    public enum WlanHostedNetworkReason
    {
        Success,
        Unspecified,
        BadParameters,
        ServiceShuttingDown,
        InsufficientResources,
        ElevationRequired,
        Readonly,
        PersistenceFailed,
        CryptError,
        Impersonation,
        StopBeforeStart,
        InterfaceAvailable,
        InterfaceUnavailable,
        MiniportStopped,
        MiniportStarted,
        IncompatibleConnectionStarted,
        IncompatibleConnectionStopped,
        UserAction,
        ClientAbort,
        ApStartFailed,
        PeerArrived,
        PeerDeparted,
        PeerTimeout,
        GpDenied,
        ServiceUnavailable,
        DeviceChange,
        PropertiesChange,
        VirtualStationBlockingUse,
        ServiceAvailableOnVirtualStation,
    }

    public enum WlanHostedNetworkPeerAuthState
    {
        Invalid = 0,
        Authenticated = 1
    }

    /// <summary>
    /// Sent with StatusChanged so handlers know whether the state or the peer list prompted the new
    /// status.
    /// </summary>
    public enum WlanHostedNetworkStatusChangedProperty
    {
        State,
        PeerList
    }
}
