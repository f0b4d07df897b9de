/*
 * Declares the contract for a service reporting radio and Wi-Fi state through readable flags, a
 * Synopsis snapshot and two change events. Its command methods return nothing, so any outcome
 * reaches callers only through those properties or events.
 */
using System;

using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    public interface ISynopsisProxy
    {
        bool HasRadioChanged { get; set; }

        Synopsis SynopsisInfo { get; }

        bool HasUserChangeRadio { get; }

        bool? InitialRadioOn { get; set; }

        bool IsAvailable { get; }
        bool HasGetWifiInfo { get; }

        event EventHandler IsAvailbleChanged;

        event EventHandler IsOnGetAllWifiStatusChanged;

        void DisableWifi(bool isChecked);

        void UpdateWifiConnectionStatus();

        void RadioAction();
        void GetDisableStatus();
        void GetRadioStatus();
    }
}
