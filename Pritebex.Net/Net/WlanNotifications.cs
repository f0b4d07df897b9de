/*
 * Notification types for the WLAN client: the handler delegate, the ACM and MSM code enums, int
 * constants derived from them, the Onex notification types, and a flags enum naming notification
 * sources. ACM and MSM values come from declaration order, starting at 0.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Pritebex.Net
{
    public delegate void WlanNotificationEventHandler(object sender, WlanNotificationEventArgs e);

    public enum WlanNotificationAcm
    {
        Start,
        AutoconfEnabled,
        AutoconfDisabled,
        BackgroundScanEnabled,
        BackgroundScanDisabled,
        BssTypeChange,
        PowerSettingChange,
        ScanComplete,
        ScanFail,
        ConnectionStart,
        ConnectionComplete,
        ConnectionAttemptFail,
        FilterListChange,
        InterfaceArrival,
        InterfaceRemoval,
        ProfileChange,
        ProfileNameChange,
        ProfilesExhausted,
        NetworkNotAvailable,
        NetworkAvailable,
        Disconnecting,
        Disconnected,
        AdhocNetworkStateChange,
        End
    }

    public enum WlanNotificationMsm
    {
        Start,
        Associating,
        Associated,
        Authenticating,
        Connected,
        RoamingStart,
        RoamingEnd,
        RadioStateChange,
        SignalQualityChange,
        Disassociating,
        Disconnected,
        PeerJoin,
        PeerLeave,
        AdapterRemoval,
        AdapterOperationModeChange,
        End
    }

    /// <summary>
    /// Notification codes compared with the int code of a notification, so they are constants.
    /// </summary>
    internal static class WlanNotificationCode
    {
        /// <summary>
        /// These constants are derived from member positions, so reordering WlanNotificationMsm or
        /// WlanNotificationAcm silently changes them. For example, ConnectionComplete is the
        /// eleventh Acm member, giving 10.
        /// </summary>
        public const int MsmRadioStateChange = (int)WlanNotificationMsm.RadioStateChange;
        public const int AcmConnectionComplete = (int)WlanNotificationAcm.ConnectionComplete;
        public const int AcmDisconnected = (int)WlanNotificationAcm.Disconnected;
    }

    public enum OnexNotificationType
    {
        Base = 0,
        ResultUpdate = 1,
        AuthRestarted = 2,
        EventInvalid = 3,
        /// <summary>
        /// End shares the value 3 with EventInvalid, so converting 3 to text may give either name.
        /// </summary>
        End = 3
    }

    /// <summary>
    /// Apart from None and All, each source is a single bit, so sources can be combined. All sets
    /// the low sixteen bits and so includes every named source.
    /// </summary>
    [Flags]
    public enum WlanNotificationSource
    {
        None = 0,
        Acm = 8,
        Msm = 16,
        Security = 32,
        Ihv = 64,
        Hnwk = 128,
        Onex = 4,
        All = 65535
    }
}
