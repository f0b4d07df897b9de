/*
 * Declares the contract for an adapter configuration service: availability and card flags with
 * change events, a TroubleshootAllData holder and request methods returning nothing, so results
 * surface only through TroubleshootData, WiFiInfor or the events.
 */
using System;

using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    public interface IWirelessConfigurationProxy
    {
        bool IsAvailable { get; }

        event EventHandler IsAvailbleChanged;

        bool IsCardIn { get; }

        event EventHandler IsCardPlugOutChanged;

        TroubleshootAllData TroubleshootData { get; }

        void GetAdapterlist();

        void GetAdpaterProfiles();

        void GetCurrentStatus();

        void GetAdvancedStatus();

        void StartTroubleshooting(TroubleshootProfile profile);

        void GetDcStatistics();

        void StopTest();
        void GetWifiInfo();
        void GetIsCcxAdapter();
        WiFiInformation WiFiInfor { get; set; }
    }
}
