/*
 * Keeps the wireless radio in step with the wired LAN while the disable-WLAN option is on. The
 * radio is switched off when the LAN becomes active and switched back on when the LAN drops. Every
 * decision is made in LANStateHelperDotNET_ConnectivityChanged. It runs on LAN monitor events, on
 * the proxy's wifi-status events, and directly from the IsDisableWlan setter. That method reads
 * the LAN state into SynopsisInfo and calls RadioAction when a set of conditions holds. The
 * canChangeRadio flag links these calls: a LAN transition arms it and each automatic RadioAction
 * clears it. LastIsLanActive and LastAppExitDisableRadio persist through Settings, so decisions
 * carry over between runs. Power resume refreshes the proxy's status, and application disposing
 * unhooks every handler and disposes the LAN monitor.
 */
namespace Wcct.WirelessConfiguration.Services
{
    using System;
    using System.Threading;
    using Pritebex.Toolkit;
    using Infrastructure;
    using Microsoft.Win32;
    using Models;

    public class SynopsisOperationMgr : ISynopsisOperationMgr
    {
        /// <summary>
        /// Created in the constructor and read on every property access, so it is never null after
        /// construction.
        /// </summary>
        readonly ISynopsisProxy _iSynopsisProxy;
        private readonly SynchronizationContext SynchronizationContext;
        private readonly LANStateHelperDotNET _lanStateMonitor;
        /// <summary>
        /// Radio state captured when disabling WLAN is switched on, compared when it is switched
        /// off again.
        /// </summary>
        private bool IsRadioOnLast = true;
        bool nowIsLanActive = false;
        /// <summary>
        /// Armed only when the LAN state differs from LastIsLanActive after wifi info has arrived.
        /// Cleared after each automatic RadioAction; it gates the off-to-on switch.
        /// </summary>
        private bool canChangeRadio = false;

        /// <summary>
        /// Both fields start from the persisted Settings values, so the last LAN state and radio
        /// decision survive a restart.
        /// </summary>
        private bool _lastIsLanActive = Settings.LastIsLanActive;
        private bool _lastAppExitDisableRadio = Settings.LastAppExitDisableRadio;

        public SynopsisOperationMgr()
        {
            this.SynchronizationContext = SynchronizationContext.Current;
            this._iSynopsisProxy = new SynopsisProxy();

            this._lanStateMonitor = new LANStateHelperDotNET();
            this._lanStateMonitor.ConnectivityChanged
                                      +=
                                      new EventHandler(LANStateHelperDotNET_ConnectivityChanged);
           
            SystemEventChangeHelper.PowerModeChanged += this.SystemEvents_PowerModeChanged;

            IAppClosable appClosable = ServiceLocator.GetInstance<IAppClosable>();
            appClosable.Disposing += this.OnApplicationDisposing;

            // A change in the proxy's wifi status reruns the connectivity evaluation, which lets
            // decisions that waited for HasGetWifiInfo happen.
            this._iSynopsisProxy.IsOnGetAllWifiStatusChanged += new EventHandler(_iSynopsisProxy_IsOnGetWifiInfoChanged);
        }

        void _iSynopsisProxy_IsOnGetWifiInfoChanged(object sender, EventArgs e)
        {
             LANStateHelperDotNET_ConnectivityChanged(this, EventArgs.Empty);
        }

        void OnApplicationDisposing(object sender, EventArgs e)
        {
            // Removing a new EventHandler works because delegate equality compares target and
            // method.
            this._iSynopsisProxy.IsOnGetAllWifiStatusChanged -= new EventHandler(_iSynopsisProxy_IsOnGetWifiInfoChanged);
            SystemEventChangeHelper.PowerModeChanged -= this.SystemEvents_PowerModeChanged;
            this._lanStateMonitor.ConnectivityChanged -= LANStateHelperDotNET_ConnectivityChanged;

            this._lanStateMonitor.Dispose();
        }

        #region ISynopsisOperationMgr Members

        public Synopsis SynopsisData
        {
            get
            {
                return this._iSynopsisProxy.SynopsisInfo;
            }
        }

        public ISynopsisProxy Proxy
        {
            get
            {
                return this._iSynopsisProxy;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return this._iSynopsisProxy.IsAvailable;
            }
        }

        public bool IsDisableWlan
        {
            get
            {
         
                 return this._iSynopsisProxy.SynopsisInfo.IsDisableWlan;
                
            }
            set
            {
                // Runs first so the HasRadioChanged decision sees the radio state before this
                // setter changes anything.
                this.SetCanRaiseDisableWlan(value);
                Logging.Info("awic Wcct.WirelessConfiguration set DisableWifi IsRadioOnLast="+ IsRadioOnLast.ToString());
                Logging.Info("awic Wcct.WirelessConfiguration set DisableWifi="+ value.ToString());
                // Example of turning the option off: the radio was on when it was enabled
                // (IsRadioOnLast true) and is now off, and the user has not touched it, so
                // RadioAction restores it.
                if (!value)
                {
                    if (IsRadioOnLast != this._iSynopsisProxy.SynopsisInfo.IsRadioOn)
                    {
                        if(!this._iSynopsisProxy.SynopsisInfo.IsRadioOn
                            &&
                            !this._iSynopsisProxy.HasUserChangeRadio)
                        {
                             this._iSynopsisProxy.RadioAction();
                             Logging.Info("awic Wcct.WirelessConfiguration RadioAction,IsDisableWlan set value == false");

                        }
                    }
                }
                else
                {
                    // Snapshot used the next time the option is turned off.
                    IsRadioOnLast = this._iSynopsisProxy.SynopsisInfo.IsRadioOn;
                }
                this._iSynopsisProxy.SynopsisInfo.IsDisableWlan = value;
                this._iSynopsisProxy.DisableWifi(value);
                
                // On enabling, the evaluation runs at once, so the radio is switched off
                // immediately if the LAN is already active.
                if (value)
                {
                    this.LANStateHelperDotNET_ConnectivityChanged(this, EventArgs.Empty);
                }
             }
        }

        /// <summary>
        /// The two cases mirror the on-to-off and off-to-on branches of the connectivity handler,
        /// using the incoming value instead of the stored flag. The off-to-on case omits the
        /// LastAppExitDisableRadio and InitialRadioOn check. The log line that follows runs whether
        /// or not the flag was cleared.
        /// </summary>
        void SetCanRaiseDisableWlan(bool isDisableWlan)
        {
            if (
                (
                    isDisableWlan &&
                    this._iSynopsisProxy.SynopsisInfo.IsLanActive &&
                    this._iSynopsisProxy.SynopsisInfo.IsRadioOn && this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn)
                ||
                (
                    isDisableWlan &&
                    !this._iSynopsisProxy.SynopsisInfo.IsLanActive &&
                    !this._iSynopsisProxy.SynopsisInfo.IsRadioOn &&
                    this.canChangeRadio && 
                    !this._iSynopsisProxy.HasUserChangeRadio
                    && this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn
                )
               )
            {
                Logging.Info("awic SetCanRaiseDisableWlan HasRadioChanged = false");
                this._iSynopsisProxy.HasRadioChanged = false;
            }

            Logging.Info("wic SetCanRaiseDisableWlan not HasRadioChanged=false,isDisableWlan=" + isDisableWlan.ToString() +
            ",_iSynopsisProxy.SynopsisInfo.IsLanActive=" + this._iSynopsisProxy.SynopsisInfo.IsLanActive.ToString() +
            ",_iSynopsisProxy.SynopsisInfo.IsRadioOn=" + this._iSynopsisProxy.SynopsisInfo.IsRadioOn.ToString() +
            ",_iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn=" + this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn.ToString() +
            ",canChangeRadio=" + this.canChangeRadio.ToString() +
            ",_iSynopsisProxy.HasUserChangeRadio=" + this._iSynopsisProxy.HasUserChangeRadio.ToString());
        }
 
        public bool LastIsLanActive
        {
            get { return this._lastIsLanActive; }
            set
            {
                    // Settings is written only when the value really changes.
                    if(this._lastIsLanActive != value)
                    {
                        this._lastIsLanActive = value;
                        Settings.LastIsLanActive = value;
                    }
            }
        }

        public bool LastAppExitDisableRadio
        {
            get { return this._lastAppExitDisableRadio; }
            set
            {
                if (this._lastAppExitDisableRadio != value)
                {
                    this._lastAppExitDisableRadio = value;
                    Settings.LastAppExitDisableRadio = value;
                }
            }
        }
        #endregion

        private void LANStateHelperDotNET_ConnectivityChanged(object sender, EventArgs e)
        {
            Logging.Info("threadid=" + Thread.CurrentThread.ManagedThreadId.ToString() + ",awic Wcct.WirelessConfiguration RadioAction, TickCount=" + Environment.TickCount.ToString());
            Logging.Info("awic Wcct.WirelessConfiguration RadioAction, timer out");
            // The LAN state is re-read from the monitor on every call rather than taken from the
            // event.
            this._iSynopsisProxy.SynopsisInfo.IsLanActive = this._lanStateMonitor.GetLANIsConnected();
            if (!this._iSynopsisProxy.SynopsisInfo.IsLanActive)
            {
                Logging.Info("awic OnTimerRefreshFunc _iSynopsisProxy.SynopsisInfo.IsDisableWlanEnabled");
                //更新网络链接状态为无连接时，同时将禁用wifi选择框打开(防止可以选择第二次)
                this._iSynopsisProxy.SynopsisInfo.IsDisableWlanEnabled = true;
            }
            Logging.Info("LANStateHelperDotNET.getLANIsConnected()=" + this._iSynopsisProxy.SynopsisInfo.IsLanActive.ToString());

            // While the proxy is unavailable, only IsLanActive and the checkbox state are updated.
            if (this.IsAvailable)
            {
                nowIsLanActive = (this._iSynopsisProxy.SynopsisInfo.IsLanActive);
                if (nowIsLanActive != this.LastIsLanActive)
                {
                    Logging.Info("awic Wcct.WirelessConfiguration RadioAction,nowIsLanActive=" + nowIsLanActive.ToString()
                        + ",lastIsLanActive=" + this.LastIsLanActive.ToString());
                    if (this._iSynopsisProxy.HasGetWifiInfo)
                    {
                        Logging.Info("awic Wcct.WirelessConfiguration RadioAction," +
                            "this._iSynopsisProxy.HasGetWifiInfo==true,canChangeRadio = true)");
                        this.canChangeRadio = true;
                    }
                }
                Logging.Info("awic wcct LastIsLanActive=" + this.LastIsLanActive.ToString());
                Logging.Info("awic nowIsLanActive=" + nowIsLanActive.ToString());
                Logging.Info("awic this._iSynopsisProxy.HasGetWifiInfo=" + this._iSynopsisProxy.HasGetWifiInfo.ToString());
                // LastIsLanActive is recorded only after wifi info has arrived, so a transition
                // seen earlier stays pending and is detected again later.
                if (this._iSynopsisProxy.HasGetWifiInfo)
                {
                    Logging.Info("awic wcct LastIsLanActive = nowIsLanActive" + nowIsLanActive.ToString());
                    this.LastIsLanActive = nowIsLanActive;
                    Logging.Info("awic nowIsLanActive 2nd=" + nowIsLanActive.ToString());
                }
                Logging.Info("awic wcct this._iSynopsisProxy.SynopsisInfo.IsDisableWlan=" + this._iSynopsisProxy.SynopsisInfo.IsDisableWlan.ToString());
                Logging.Info("awic wcct this._iSynopsisProxy.SynopsisInfo.IsLanActive=" + this._iSynopsisProxy.SynopsisInfo.IsLanActive.ToString());
                Logging.Info("awic wcct this._iSynopsisProxy.SynopsisInfo.IsRadioOn=" + this._iSynopsisProxy.SynopsisInfo.IsRadioOn.ToString());
                Logging.Info("awic wcct this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn=" + this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn.ToString());
                Logging.Info("awic wcct _iSynopsisProxy.HasUserChangeRadio=" + this._iSynopsisProxy.HasUserChangeRadio.ToString());
                Logging.Info("awic wcct canChangeRadio=" + this.canChangeRadio.ToString());

                // InitialRadioOn is set once, at the first evaluation where disabling is on, the
                // LAN is active and the radio button may be used.
                if(this._iSynopsisProxy.SynopsisInfo.IsDisableWlan
                            &&
                            this._iSynopsisProxy.SynopsisInfo.IsLanActive
                            && this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn)
                 {
                    if (!_iSynopsisProxy.InitialRadioOn.HasValue)
                    {
                        _iSynopsisProxy.InitialRadioOn = this._iSynopsisProxy.SynopsisInfo.IsRadioOn;
                    }
                }

                // Trace: LAN plugged in, last false, wifi info present → canChangeRadio true. With
                // the radio on, RadioAction runs, canChangeRadio goes false and
                // LastAppExitDisableRadio is persisted as true. Clearing canChangeRadio also keeps
                // the next branch from firing in the same pass.
                if (this._iSynopsisProxy.SynopsisInfo.IsDisableWlan
                            &&
                            this._iSynopsisProxy.SynopsisInfo.IsLanActive
                            && this._iSynopsisProxy.SynopsisInfo.IsRadioOn && this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn)
                {
                    this._iSynopsisProxy.RadioAction();
                    this.canChangeRadio = false;
                    this.LastAppExitDisableRadio = true;
                    Logging.Info("awic Wcct.WirelessConfiguration RadioAction,OnTimerRefreshFunc on to off");
                }

                // Trace: LAN unplugged, last true → canChangeRadio rearmed. With the radio off and
                // no user change, RadioAction runs if this code switched the radio off before
                // (persisted flag) or the radio was initially on. The flag is then reset to false.
                if (this._iSynopsisProxy.SynopsisInfo.IsDisableWlan
                     && !this._iSynopsisProxy.SynopsisInfo.IsLanActive
                     && !this._iSynopsisProxy.SynopsisInfo.IsRadioOn
                     && this.canChangeRadio 
                     && !this._iSynopsisProxy.HasUserChangeRadio
                     && ((this.LastAppExitDisableRadio) || 
                     (_iSynopsisProxy.InitialRadioOn.HasValue && _iSynopsisProxy.InitialRadioOn.Value)
                     )
                     && this._iSynopsisProxy.SynopsisInfo.canRadioOnOffBtn)
                {
                    this._iSynopsisProxy.RadioAction();
                    this.canChangeRadio = false;
                    this.LastAppExitDisableRadio = false;
                    Logging.Info("awic Wcct.WirelessConfiguration RadioAction,OnTimerRefreshFunc off to on");
                }
              }
        }

        /// <summary>
        /// On resume the proxy re-reads radio and wifi connection status and the LAN monitor is
        /// told about the power change; Suspend only logs and StatusChange is ignored.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
                switch (e.Mode)
                {
                    case PowerModes.Resume:
                        this._iSynopsisProxy.GetRadioStatus();
                        this._iSynopsisProxy.UpdateWifiConnectionStatus();
                        this._lanStateMonitor.NotifyPowerModeChanged();
                        Logging.Info("awic Wcct.WirelessConfiguration RadioAction,"
                            + "SystemEvents_PowerModeChanged Resume begin");

                        break;
                    case PowerModes.Suspend:
                        Logging.Info("awic Wcct.WirelessConfiguration RadioAction,"
                            + "SystemEvents_PowerModeChanged PowerModes.Suspend");
                        break;
                    case PowerModes.StatusChange:
                        break;
                }
        }
    }
}
