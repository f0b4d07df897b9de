/*
 * Keeps the tray data service in step with the wireless summary held by the synopsis proxy. The
 * constructor subscribes to the summary's PropertyChanged and posts an initial indication.
 * ConnectionState changes swap the tray activity, which exists only while connected, and SSID,
 * IsRadioOn and IPAddress changes rebuild the indication. Each swap removes the object this class
 * last added before adding the new one, so it keeps at most one activity and one indication
 * registered.
 */
using System.ComponentModel;
using Pritebex.Toolkit;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    public class WCTrayDataSynchronizer : IUnloadable
    {
        /// <summary>
        /// The Synopsis itself while connected, otherwise null; compared by reference to detect
        /// transitions.
        /// </summary>
        private Synopsis _activity;
        private Indication _indication;
        public WCTrayDataSynchronizer()
        {
            ISynopsisOperationMgr syno = ServiceLocator.GetInstance<ISynopsisOperationMgr>();
            ISynopsisProxy proxy = syno.Proxy;

            proxy.SynopsisInfo.PropertyChanged += new PropertyChangedEventHandler(SynopsisInfo_PropertyChanged);
            // Only the indication is set up here; no activity is added until ConnectionState next
            // changes.
            UpdateIndication(proxy.SynopsisInfo);
        }

        private void SynopsisInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConnectionState")
            {
                OnConnectionStateChanged((Synopsis)sender);
            }
            if (e.PropertyName == "SSID" || e.PropertyName == "IsRadioOn" || e.PropertyName == "IPAddress")
            {
                UpdateIndication((Synopsis)sender);
            }
        }

        private void OnConnectionStateChanged(Synopsis synposis)
        {
            ITrayDataService trayService = ServiceLocator.GetInstance<ITrayDataService>(null);
            if (null != trayService)
            {
                // Example: on the first Connected, _activity is null and newSyno is the synopsis,
                // so it is added. A repeated Connected finds them equal and does nothing, and a
                // later disconnect gives null and removes it.
                Synopsis newSyno = (synposis.ConnectionState == ConnectionState.Connected) ? synposis : null;
                if (_activity != newSyno)
                {
                    if (null != _activity)
                    {
                        trayService.RemoveActivity(_activity);
                    }
                    _activity = newSyno;
                    if (null != _activity)
                    {
                        trayService.AddActivity(_activity);
                    }
                    UpdateIndication(synposis);
                }
            }
        }

        private void UpdateIndication(Synopsis synposis)
        {
            // Stays null when not connected while the radio is on, which removes any earlier
            // indication.
            Indication newIndicate = null;
            if (synposis.ConnectionState == ConnectionState.Connected)
            {
                IndicationCategory ic = IndicationCategory.Normal;
                // Connected without an IP address is shown as an error, still with the SSID as
                // text.
                if (string.IsNullOrEmpty(synposis.IPAddress))
                {
                    ic = IndicationCategory.Error;
                    Logging.Warn("WCTrayDataSynchronizer.UpdateIndication -> There is no ip address");
                }
                newIndicate = new Indication(ic, ResourceManager.GetLocalizationString("WirelessConfiguration/WCNavigationItemLabel"), synposis.SSID);
            }
            else if (!synposis.IsRadioOn)
            {
                // Radio off: the unknown-state text is used when IsBackAppOn is false and the
                // radio-off text otherwise; both are Critical.
                if (!synposis.IsBackAppOn)
                {
                    newIndicate = new Indication(IndicationCategory.Critical, ResourceManager.GetLocalizationString("WirelessConfiguration/WCNavigationItemLabel"), ResourceManager.GetLocalizationString("WirelessConfiguration/WCMainUnKownSate"));
                }
                else
                {
                    newIndicate = new Indication(IndicationCategory.Critical, ResourceManager.GetLocalizationString("WirelessConfiguration/WCNavigationItemLabel"), ResourceManager.GetLocalizationString("WirelessConfiguration/WCTrayInfoRadioOff"));
                }
            }

            
            // A new Indication is built on every call, so unless the two compare equal the old one
            // is removed and the new one added; when both are null nothing happens.
            if (_indication != newIndicate)
            {
                ITrayDataService trayService = ServiceLocator.GetInstance<ITrayDataService>();
                if (null != _indication)
                {
                    trayService.RemoveIndication(_indication);
                }
                _indication = newIndicate;
                if (null != _indication)
                {
                    trayService.AddIndication(_indication);
                }
            }
            
        }
        /// <summary>
        /// Removes the handler added in the constructor, from the proxy of the operation manager.
        /// </summary>
        public void Unload()
        {
            ISynopsisProxy proxy = ServiceLocator.GetInstance<ISynopsisOperationMgr>().Proxy;

            // A freshly created delegate removes the earlier one because delegates with the same
            // target and method compare equal; the activity and indication already posted stay
            // with the tray service.
            proxy.SynopsisInfo.PropertyChanged -= new PropertyChangedEventHandler(SynopsisInfo_PropertyChanged);
        }
    }
}
