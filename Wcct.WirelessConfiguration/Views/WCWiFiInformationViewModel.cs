/*
 * View model for the Wi-Fi information page, backed by the shared wireless configuration proxy it
 * gets from the service locator. Between OnNavigatedTo and OnNavigatedFrom, it polls the proxy for
 * current and advanced status through two 5-second timers, and the two expander properties decide
 * which timer runs. Timer ticks are posted to the synchronization context captured in the
 * constructor. Session connect and disconnect events pause and resume the timers, and the proxy's
 * availability event drives fetching or clearing of the Wi-Fi info. Because OnNavigatedTo creates
 * the timers, the expander setters depend on it having run first.
 */
using System;
using Pritebex.Net;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using System.Threading;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Wcct.Infrastructure;
using System.Timers;
using Microsoft.Win32;


namespace Wcct.WirelessConfiguration.Views
{
    public class WCWiFiInformationViewModel : ObservableObject, INavigationAware
    {
        public const int timespan = 5000;
        IWirelessConfigurationProxy _configProxy;
        SynchronizationContext SynchronizationContext;
        /// <summary>
        /// True only between OnNavigatedTo and OnNavigatedFrom; the session-switch handler leaves
        /// the timers alone while it is false.
        /// </summary>
        bool isStayThisModel = false;

        /// <summary>
        /// Get Current Status / AdvancedStatus Timer
        /// </summary>
        System.Timers.Timer timerGetCurrentStatus;
        System.Timers.Timer timerGetAdvancedStatus;

        #region IWCWiFiInformation properties
        private bool _isExpandedCurrentStatus = true;
        /// <summary>
        /// Expanding fetches both statuses at once and enables the current-status timer, whose tick
        /// also fetches advanced status. Collapsing only disables that timer.
        /// </summary>
        public bool IsExpandedCurrentStatus
        {
            get
            {
                return _isExpandedCurrentStatus;
            }
            set
            {
                if (_isExpandedCurrentStatus != value)
                {
                    _isExpandedCurrentStatus = value;

                    if (_isExpandedCurrentStatus)
                    {
                        _configProxy.GetCurrentStatus();
                        _configProxy.GetAdvancedStatus();
                        timerGetCurrentStatus.Enabled = true;
                    }
                    else
                    {
                        timerGetCurrentStatus.Enabled = false;
                    }
                }
            }
        }

        private bool _isExpandedAdvancedStatus = false;
        /// <summary>
        /// The advanced timer's tick does nothing while the current section is expanded, because
        /// the current-status timer already refreshes advanced status.
        /// </summary>
        public bool IsExpandedAdvancedStatus
        {
            get
            {
                return _isExpandedAdvancedStatus;
            }
            set
            {
                if (_isExpandedAdvancedStatus != value)
                {
                    _isExpandedAdvancedStatus = value;

                    if (_isExpandedAdvancedStatus)
                    {
                        _configProxy.GetAdvancedStatus();
                        timerGetAdvancedStatus.Enabled = true;
                    }
                    else
                    {
                        timerGetAdvancedStatus.Enabled = false;
                    }
                }
            }
        }
        #endregion
        public WCWiFiInformationViewModel()
        {
            // Timer ticks are posted to this context, so the view model must be constructed on the
            // thread that should run them.
            SynchronizationContext = SynchronizationContext.Current;

            _configProxy = ServiceLocator.GetInstance<IWirelessConfigurationProxy>();
            // Each construction replaces the proxy's shared WiFiInformation instance, which
            // WiFiInforData then exposes.
            _configProxy.WiFiInfor = new WiFiInformation();
        }

        void SystemEvents_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {
            Logging.Info("WCWiFiInformationViewModel SessionSwitchReason=" + e.Reason.ToString());
            // Reconnecting re-enables only the timers whose section is expanded, while
            // disconnecting disables both regardless of expansion.
            switch (e.Reason)
            {
                case SessionSwitchReason.RemoteConnect:
                case SessionSwitchReason.ConsoleConnect:
                    if (isStayThisModel)
                    {
                        Logging.Info("WCWiFiInformationViewModel this.timerRefresh.Enabled = true;");

                        if (timerGetAdvancedStatus != null && IsExpandedAdvancedStatus)
                        {
                            timerGetAdvancedStatus.Enabled = true;
                        }

                        if (timerGetCurrentStatus != null && IsExpandedCurrentStatus)
                        {
                            timerGetCurrentStatus.Enabled = true;
                        }
                    }

                    break;
                case SessionSwitchReason.RemoteDisconnect:
                case SessionSwitchReason.ConsoleDisconnect:
                    if (isStayThisModel)
                    {
                        Logging.Info("WCWiFiInformationViewModel this.timerRefresh.Enabled = false;");

                        if (timerGetAdvancedStatus != null)
                        {
                            timerGetAdvancedStatus.Enabled = false;
                        }

                        if (timerGetCurrentStatus != null)
                        {
                            timerGetCurrentStatus.Enabled = false;
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        void GetOrClearInfo()
        {
            // When the proxy is available, requests Wi-Fi info and refreshes the shared object's
            // data; otherwise it clears that data.
            if (_configProxy.IsAvailable)
            {
                _configProxy.GetWifiInfo();
                _configProxy.WiFiInfor.GetData();
            }
            else
            {
                _configProxy.WiFiInfor.ClearData();
            }
        }
        public bool IsAvailble
        {
            get
            {
                // Every read of the property is logged along with the proxy's value.
                Logging.Info("WCWiFiInformationViewModel get IsAvailble _configProxy.IsAvailable=" + _configProxy.IsAvailable.ToString());
                return _configProxy.IsAvailable;
            }
        }


        public WiFiInformation WiFiInforData
        {
            get
            {
                return _configProxy.WiFiInfor;
            }
        }

        public TroubleshootAllData TroubleshootData
        {
            get
            {
                return _configProxy.TroubleshootData;
            }
        }

        /// <summary>
        /// Each timer starts enabled according to its section's current expansion. With the
        /// defaults (current expanded, advanced collapsed), only the current-status timer runs.
        /// </summary>
        private void createTimer()
        {
            timerGetCurrentStatus = TimerTool.CreateTimter(SynchronizationContext, timespan, OnTimerGetCurrentStatusPostFunc, _isExpandedCurrentStatus);
            timerGetAdvancedStatus = TimerTool.CreateTimter(SynchronizationContext, timespan, OnTimerGetAdvancedStatusPostFunc, _isExpandedAdvancedStatus);
        }

        private void OnTimerGetCurrentStatusPostFunc(object obj)
        {
            _configProxy.GetCurrentStatus();
            _configProxy.GetAdvancedStatus();
        }

        private void OnTimerGetAdvancedStatusPostFunc(object obj)
        {
            if (!IsExpandedCurrentStatus)
            {
                _configProxy.GetAdvancedStatus();
            }
        }
        #region INavigationAware members
        /// <summary>
        /// Subscribes to availability changes, creates fresh timers, raises IsAvailble for the
        /// view, then fetches both statuses and the Wi-Fi info once straight away.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            isStayThisModel = true;

            _configProxy.IsAvailbleChanged += Proxy_IsAvailbleChanged;
            // A static event, so the system keeps a reference to this instance until
            // OnNavigatedFrom removes the handler.
            Microsoft.Win32.SystemEvents.SessionSwitch += new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);

            // Overwrites the timer fields, so timers from an earlier visit must already have been
            // disposed by OnNavigatedFrom.
            createTimer();

            RaisePropertyChanged("IsAvailble");

            // These fetches run whatever the expander state is, unlike the timer ticks.
            _configProxy.GetCurrentStatus();
            _configProxy.GetAdvancedStatus();
            GetOrClearInfo();
        }

        /// <summary>
        /// Stops and disposes both timers and detaches both handlers, undoing OnNavigatedTo. The
        /// null checks cover a call made without a prior OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            isStayThisModel = false;

            if (timerGetCurrentStatus != null)
            {
                timerGetCurrentStatus.Enabled = false;
                timerGetCurrentStatus.Dispose();
            }
            if (timerGetAdvancedStatus != null)
            {
                timerGetAdvancedStatus.Enabled = false;
                timerGetAdvancedStatus.Dispose();
            }

            _configProxy.IsAvailbleChanged -= Proxy_IsAvailbleChanged;
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare equal when their target and method match.
            Microsoft.Win32.SystemEvents.SessionSwitch -= new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        #endregion

        /// <summary>
        /// Forwards the proxy's availability change to bindings on IsAvailble, and fetches or
        /// clears the Wi-Fi info to match.
        /// </summary>
        private void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("IsAvailble");
            GetOrClearInfo();
        }
    }
}
