/*
 * Keeps a local model of the wireless state in step with the AWiC background app over an IPC link
 * on control port 7002. Outgoing commands are stamped with the "WCCT" source and sent through the
 * base transmitter, and replies arrive as markup events whose handlers fill the Synopsis model. A
 * radio toggle also starts a pool-thread wait that asks for the radio status again if no reply
 * comes within 10 seconds. Three first-reply flags gate one aggregate notification. On application
 * disposal or a session disconnect, the proxy asks AWiC to exit, or kills its process when the
 * link is down.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using Pritebex.Net;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Win32;
using Microsoft.Win32;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Views;

namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// Serves as its own ISynopsisProxy context, so event handlers and data filters receive this
    /// same instance.
    /// </summary>
    public class SynopsisProxy : ProxyBase<ISynopsisProxy>, ISynopsisProxy
    {
        /// <summary>
        /// Written into the Source of each command, once by the transmitter filter and again
        /// explicitly by the senders here.
        /// </summary>
        public const string IPC_PROXY = "WCCT";
        /// <summary>
        /// Starts unsignaled. RadioAction resets it, OnGetRadioStatus sets it, and UpdateRadioDelay
        /// waits on it. Disposal closes it and sets it to null, which is why every user checks for
        /// null first.
        /// </summary>
        private ManualResetEvent _radioUpdateEvent = new ManualResetEvent(false);
        // The IPC port used for control.
        // Data sending by those underlying APP.
        public const int IPC_CONTROL_PORT = 7002;

        /// <summary>
        /// SynopsisInfo stays null until InitializeSynopsis assigns it, so nothing that reads the
        /// model can run before that call.
        /// </summary>
        public SynopsisProxy() : base(IPC_CONTROL_PORT)
        {
            Initialize();
            InitializeSynopsis();
        }

        private void InitializeSynopsis()
        {
             // The can-execute predicates read the IPC state and the model, so the buttons follow
             // both the link and the radio state.
             var info = new Models.Synopsis
            {
                RadioOnCommand = new DelegateCommand<object>(RadioOn, CanRadioOn),
                RadioOffCommand = new DelegateCommand<object>(RadioOff, CanRadioOff),
            };
            // Runs when the model asks for a radio change. It records the radio state as it is
            // before the toggle, then sends the toggle.
            info.SetRadioStateAction += new EventHandler((o, e) => 
            {
                //if user changed radio, track flag
                if(SynopsisInfo != null)
                {
                    // The flag simply mirrors IsRadioOn as read before the toggle: true while on,
                    // false while off.
                    if (SynopsisInfo.IsRadioOn)
                    {
                        this.HasUserChangeRadio = true;
                    }
                    else
                    {
                        this.HasUserChangeRadio = false;
                    }
                }

                this.RadioAction();
                Logging.Info("awic checkbox set radio,now radio is " + this.SynopsisInfo.IsRadioOn.ToString());
            });
            this.SynopsisInfo = info;

            IAppClosable appClosable = ServiceLocator.GetInstance<IAppClosable>();
            // Ties the shutdown path to the application's Disposing notification, so
            // OnApplicationDisposing runs then.
            appClosable.Disposing += this.OnApplicationDisposing;

            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        /// <summary>
        /// Closes the radio event before anything else so that no pool-thread wait stays blocked
        /// past shutdown. The exit request is only made when ProcessHanlde reports an active
        /// session.
        /// </summary>
        void OnApplicationDisposing(object sender, EventArgs e)
        {
            // Closing the event first means a later UpdateRadioDelay wait ends without asking,
            // and a later RadioAction skips the reset, since both test for null.
            _radioUpdateEvent.Close();
            _radioUpdateEvent = null;
            if (ProcessHanlde.GetIsProcessSessionActive())
            {
                // With no IPC link, no command can reach AWiC, so its process is killed by image
                // path instead.
                if (!IsAvailable)
                {
                    ExitAwicWhenNoConnected();
                    Logging.Info("AwicProxy OnApplicationDisposing ExitAwicDiagWhenNoConnected");
                    return;
                }

                var command = new ExitAwicCommand();
                command.Source = IPC_PROXY;
                SendCommand(command);
                Logging.Info("AwicProxy = ProcessHanlde.GetIsProcessSessionActive()");
            }
            else
            {
                Logging.Info("AwicProxy ! ProcessHanlde.GetIsProcessSessionActive()");
            }
        }

        /// <summary>
        /// Only console and remote disconnects act, using the same exit logic as disposal. Every
        /// other reason falls through to the no-op branch.
        /// </summary>
        void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleDisconnect:
                case SessionSwitchReason.RemoteDisconnect:
                    Logging.Info("AwicProxy SessionSwitchReason.ConsoleDisconnect");
                    if (!IsAvailable)
                    {
                        ExitAwicWhenNoConnected();
                        Logging.Info("SynopsisProxy SessionSwitchReason.ConsoleDisconnect ExitAwicWhenNoConnected");
                        return;
                    }

                    Logging.Info("SynopsisProxy SessionSwitchReason.ConsoleDisconnect ExitAwic by command");
                    var command = new ExitAwicCommand();
                    command.Source = IPC_PROXY;
                    SendCommand(command);
                    break;

                case SessionSwitchReason.RemoteConnect:
                default:
                    break;
            }


        }

        /// <summary>
        /// Builds the path from the folder of the running executable. For example, C:\App\Wcct.exe
        /// gives C:\App\AWiC\AWiC.exe, which is then matched by image name and path.
        /// </summary>
        private void ExitAwicWhenNoConnected()
        {
            string appName = "AWiC";
            string currentPath = Process.GetCurrentProcess().MainModule.FileName;
            string currentDirecetory = currentPath.Substring(0,currentPath.LastIndexOf("\\"));
            string fullName = currentDirecetory + "\\" + "AWiC" + "\\" + appName + ".exe";
            ProcessHanlde.KillImageMatchPath(appName, fullName);
        }

        #region radio on/off action

        /// <summary>
        /// RadioOn and RadioOff send the same toggle command, which carries no on or off value.
        /// They differ only in the HasUserChangeRadio value they leave behind: false here, true in
        /// RadioOff.
        /// </summary>
        private void RadioOn(object parameter)
        {
            this.HasUserChangeRadio = false;
            this.RadioAction();
        }

        /// <summary>
        /// Enabled only while the IPC link is up, the radio is off, and the model allows radio
        /// actions. CanRadioOff is the mirror case with the radio on.
        /// </summary>
        private bool CanRadioOn(object parameter)
        {
            return this.IsAvailable && !this.SynopsisInfo.IsRadioOn && this.SynopsisInfo.IsCanRadioAction;
        }

        private void RadioOff(object parameter)
        {
            this.HasUserChangeRadio = true;
            this.RadioAction();

        }

        private bool CanRadioOff(object parameter)
        {
            return this.IsAvailable && this.SynopsisInfo.IsRadioOn && this.SynopsisInfo.IsCanRadioAction;
        }
        #endregion

        public bool HasUserChangeRadio
        {
            get;
            set;
        }

        public bool? InitialRadioOn
        {
            get;
            set;
        }

        public bool HasGetWifiInfo
        {
            get;
            set;
        }

        #region IsAvailble Changed
        /// <summary>
        /// Read live from the IPC state on each access. It gates the radio commands and picks
        /// between sending an exit command and killing the process.
        /// </summary>
        public bool IsAvailable
        {
            get { return Ipc.State == IpcState.Connected; }
        }

        public event EventHandler IsAvailbleChanged;

        private void RaiseIsAvailbleChanged()
        {
            if (IsAvailbleChanged != null)
            {
                IsAvailbleChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IsOnGetAllWifiStatusChanged
        public event EventHandler IsOnGetAllWifiStatusChanged;

        /// <summary>
        /// Fires only on the call that finds all three first-reply flags set. Each handler makes
        /// this call only when it sets its own flag for the first time.
        /// </summary>
        private void RaiseIsOnGetAllWifiStatusChanged()
        {
            if (this.HasGetDisableWlan && this.HasRadioChanged
                && this.HasGetWifiInfo)
            {
                if (IsOnGetAllWifiStatusChanged != null)
                {
                    IsOnGetAllWifiStatusChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Overrides of ProxyBase<ISynopsisProxy>

        protected override ISynopsisProxy Context
        {
            get { return this; }
        }

        /// <summary>
        /// Each outgoing command passes through this filter, which stamps the source and returns
        /// true in every case.
        /// </summary>
        protected override void ConfigureCommandTransmitter()
        {
            this.CommandTransmitter.AddDataFilter(ConfigureMarkupCommand);
        }

        private static bool ConfigureMarkupCommand(IMarkupCommand markupCommand, ISynopsisProxy proxy)
        {
            markupCommand.Source = IPC_PROXY;
            return true;
        }

        /// <summary>
        /// Each registered handler carries a MarkupEventHandler attribute naming the event type it
        /// accepts and casts to.
        /// </summary>
        protected override void ConfigureEventProcessor()
        {
            //get
            this.EventProcessor.AddEventHandler(this.OnGetWifiConection);
            this.EventProcessor.AddEventHandler(this.OnGetConnStatus);
            this.EventProcessor.AddEventHandler(this.OnGetRadioStatus);
            this.EventProcessor.AddEventHandler(this.OnDisableStatus);
            this.EventProcessor.AddEventHandler(this.OnRestartAwic);
        }

        /// <summary>
        /// A console session is granted radio permission outright. Otherwise WlanApiHelper decides,
        /// and the == true comparison turns any result other than true into no permission.
        /// </summary>
        private void CheckRadioActionPermisson()
        {
            bool isConsoleSession = TerminalServices.IsCurrentProcessConsoleSession == true;
            if (isConsoleSession)
            {
                this.SynopsisInfo.HasPermissionForRadio = true;
            }
            else
            {
                this.SynopsisInfo.HasPermissionForRadio = WlanApiHelper.CheckRadioWriteAccess() == true;
            }
            Logging.Info("IsCurrentProcessConsoleSession="
                + isConsoleSession.ToString());
            Logging.Info("CheckRadioActionPermisson=" + this.SynopsisInfo.HasPermissionForRadio.ToString());
        }
        /// <summary>
        /// On connect, asks for the radio, Wi-Fi and disable states and marks the background app as
        /// on. On any other state, clears the model and HasUpdateStatus. Availability listeners are
        /// notified in both cases.
        /// </summary>
        protected override void OnIpcStateChanged(IIpc ipc)
        {
            if (ipc.State == IpcState.Connected)
            {
                GetRadioStatus();
                UpdateWifiConnectionStatus();
                GetDisableStatus();
                this.SynopsisInfo.IsBackAppOn = true;
                CheckRadioActionPermisson();
            }
            else
            {
                this.SynopsisInfo.ZeroSelf();
                this.SynopsisInfo.IsBackAppOn = false;
                this.SynopsisInfo.HasUpdateStatus = false;
            }

            RaiseIsAvailbleChanged();
        }
        #endregion

        public void SendCommand(IMarkupCommand markupCommand)
        {
            this.CommandTransmitter.SendData(markupCommand, this);
        }

        public Models.Synopsis SynopsisInfo { get; set; }

        /// <summary>
        /// Greys out the disable control and blocks re-enabling it until OnDisableStatus sets
        /// CanRaiseDisableWlan again.
        /// </summary>
        public void DisableWifi(bool isChecked)
        {
            this.SynopsisInfo.IsDisableWlanEnabled = false;
            this.CanRaiseDisableWlan = false;
            var command = new DisableWifCommand();
            command.Source = IPC_PROXY;
            command.Parameter = isChecked;
            SendCommand(command);
        }

        /// <summary>
        /// Sends one request and arms a retry budget of 20. Each reply then lets
        /// UpdateIpAddressIfNeeded queue another request one second later, until an IP appears, the
        /// state leaves Connected, or the budget runs out.
        /// </summary>
        public void UpdateWifiConnectionStatus()
        {
            GetWifiConnection();

            // Hack logic:
            // It need some delay time from driver to get the good values except driver state,
            // we had to try to reconnect for wifi connection to notice drive to update its status.
            //[Case 1] DHCPing has a 10 seconds to timeout, so we do NOT need to send 20 seconds to retry.
            //[Case 2] There is another issues to discuss, after forcing to reconnect, from now on we can get the state and SSID, however, we can NOT get IP.)
            _tryUpdateIpAddress = 20;

            // After callign this method, AWIC get the connection status, but the IP address is not correct,
            // we should try to get the IP address again.
        }

        /// <summary>
        /// Retry budget for IP requests. It is zero when idle, set to 20 by
        /// UpdateWifiConnectionStatus, and lowered by one per queued retry.
        /// </summary>
        private uint _tryUpdateIpAddress = 0;

        // Try to get IP address if needed in time space.
        private void UpdateIpAddressIfNeeded()
        {
            if (_tryUpdateIpAddress == 0)
            {
                // No need to try.
                return;
            }

            // Any reply that is not Connected, or that already has an IP, ends the retries by
            // zeroing the budget.
            if (SynopsisInfo.ConnectionState != ConnectionState.Connected
                || !String.IsNullOrEmpty(SynopsisInfo.IPAddress))
            {
                Logging.Info("SynopsisProxy.UpdateIpAddressIfNeeded -> IPAddress is expected, cancel to update IP address");
                _tryUpdateIpAddress = 0;
                return;
            }

            // Since the value is unsigned and zero has already returned, it is always positive
            // here. Starting from 20, twenty replies that are Connected but have no IP each queue
            // one retry, then the budget reaches 0 and replies stop re-requesting.
            if (_tryUpdateIpAddress > 0)
            {
                Logging.Info("SynopsisProxy.UpdateIpAddressIfNeeded -> Queue to update IPAddress, _tryUpdateIpAddress = {0}", _tryUpdateIpAddress);
                _tryUpdateIpAddress--;
                DispatcherHelper.DelayInvoke(1000 /* 1 second delay */, () => GetWifiConnection());
            }
        }

        private void GetWifiConnection()
        {
            var command = new GetWifiConectionCommand();
            command.Source = IPC_PROXY;
            SendCommand(command);
            Logging.Info("awic GetWifiConnection()");
        }

        /// <summary>
        /// Disables the on/off button until a radio status reply re-enables it. The event is reset
        /// after sending so the delayed wait only ends on a reply to this toggle.
        /// </summary>
        public void RadioAction() 
        {
            this.SynopsisInfo.canRadioOnOffBtn = false;
            var command = new RadioBtnClckCommand();
            command.Source = IPC_PROXY;
            SendCommand(command);
            Logging.Info("awic RadioAction()");
            if (_radioUpdateEvent != null)
            {
                _radioUpdateEvent.Reset();
            }
            //await task ,if awic crash or hang request,must force update
            System.Threading.ThreadPool.QueueUserWorkItem(UpdateRadioDelay);            
        }

        public void GetDisableStatus()
        {
            var command = new GetDisableStatusCommand();
            command.Source = IPC_PROXY;
            SendCommand(command);
        }

        /// <summary>
        /// Runs on a pool thread and may block it for up to 10 seconds. A timeout means no radio
        /// reply came back, so the status is asked for again and the reply re-enables the button.
        /// </summary>
        private void UpdateRadioDelay(object o)
        {
            // One read of the field, as disposal may null it between the check and the wait.
            ManualResetEvent radioUpdateEvent = _radioUpdateEvent;
            if (radioUpdateEvent != null)
            {
                // Blocks a pool thread for up to 10 seconds; on timeout the radio status is asked
                // for again. An event closed by disposal ends the wait without asking.
                bool waitResult;
                try
                {
                    waitResult = radioUpdateEvent.WaitOne(10000);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Logging.Info("UpdateRadioDelay waitResult=" + waitResult.ToString());
                if (!waitResult)
                {
                    Logging.Info("UpdateRadioDelay");
                    GetRadioStatus();
                }
            }
        }

        public void GetRadioStatus()
        {
            var command = new GetRadioStatusCommand();
            command.Source = IPC_PROXY;
            SendCommand(command);
            Logging.Info("awic GetRadioStatus()");
        }

        /// <summary>
        /// Fills the model from a Wi-Fi reply, marks the first Wi-Fi reply, and may queue an IP
        /// retry at the end.
        /// </summary>
        [MarkupEventHandler(typeof (GetWifiConectionEvent))]
        private void OnGetWifiConection(IMarkupEvent markupEvent, ISynopsisProxy context)
        {
            Logging.Info("SynopsisProxy.OnGetWifiConection -> Enter");
            var wifiEvent = (GetWifiConectionEvent) markupEvent;
            var wifiInfo = wifiEvent.Parameter;
            if (!this.HasGetWifiInfo)
            {
                this.HasGetWifiInfo = true;
                this.RaiseIsOnGetAllWifiStatusChanged();
            }
            SynopsisInfo.AdapterName = wifiInfo.AdapterName;
            //according to new rules about radio on and disconnect , so add the state "disconnect" status is valid

            SynopsisInfo.IPAddress = wifiInfo.IPAddress;
            if (String.IsNullOrEmpty(SynopsisInfo.IPAddress))
            {
                Logging.Info("SynopsisProxy.OnGetWifiConection IPAddress IsNullOrEmpty");
            }
            else
            {
                Logging.Info("SynopsisProxy.OnGetWifiConection IPAddress =" + SynopsisInfo.IPAddress);
            }

            // Shifted by one so that a reported strength of 0 with a named AP still counts as a
            // signal. For example, strength 0 gives Rssi 1 and Connected, while a blank AP name
            // forces Rssi 0.
            SynopsisInfo.Rssi = wifiInfo.SignalStrength + 1;
            if (wifiInfo.ApName == null || wifiInfo.ApName.Trim() == "")
            {
                SynopsisInfo.Rssi = 0;
            }
            else
            {
                // This runs whether or not HasUpdateStatus is set, so a named AP always marks the
                // state Connected.
                SynopsisInfo.ConnectionState = ConnectionState.Connected;
            }

            //this is for some messed cases caused by communication delay, do not update until status is updated, bug10291
            if (!SynopsisInfo.HasUpdateStatus)
            {
                if (SynopsisInfo.Rssi <= 0)
                {
                    this.SynopsisInfo.ConnectionState = ConnectionState.Disconnected;
                    if (!this.SynopsisInfo.IsRadioOn)
                    {
                        this.SynopsisInfo.ConnectionState = ConnectionState.RadioOff;
                    }
                }
                else
                {
                    this.SynopsisInfo.ConnectionState = ConnectionState.Connected;
                }
            } 
            
            SynopsisInfo.SSID = wifiInfo.ApName;
            if (String.IsNullOrEmpty(SynopsisInfo.SSID))
            {
                Logging.Info("OnGetWifiConection SSID IsNullOrEmpty");
            }
            else
            {
                Logging.Info("OnGetWifiConection SSID =" + SynopsisInfo.SSID);
            }

            // Closes the retry loop. A reply may queue the next GetWifiConnection while budget
            // remains.
            UpdateIpAddressIfNeeded();
        }

        /// <summary>
        /// Marks that a real status has arrived, which ends the Rssi-based guessing in
        /// OnGetWifiConection.
        /// </summary>
        [MarkupEventHandler(typeof(GetConnStatusEvent))]
        private void OnGetConnStatus(IMarkupEvent markupEvent, ISynopsisProxy context)
        {
            Logging.Info("awic OnGetConnStatus()");
            var statusEvent = (GetConnStatusEvent)markupEvent;
            var status = statusEvent.Parameter;
            SynopsisInfo.HasUpdateStatus = true;
            //bug10200 bug 10291 radio on, set by getradioevnt not current event
            if ((SynopsisInfo.ConnectionState != ConnectionState.RadioOff) || (status.ConnectType == (int)ConnectionState.RadioOn))
            {
                SynopsisInfo.ConnectionState = (ConnectionState)status.ConnectType;
                SynopsisInfo.CurrentStatus = status.ConnectString;
            }
            // A Connected reply re-requests Wi-Fi details and rearms the IP retries. Any other
            // reply clears the address, SSID and signal.
            if (status.ConnectType == (int)ConnectionState.Connected)
            {
                UpdateWifiConnectionStatus();
            }
            else
            {
                SynopsisInfo.IPAddress = null;
                SynopsisInfo.SSID = null;
                SynopsisInfo.Rssi = 0;
            }

        }

        /// <summary>
        /// Copies the radio status, re-enables the on/off button, and recomputes whether the
        /// disable control is usable. Setting the event releases a pending UpdateRadioDelay without
        /// a second request.
        /// </summary>
        [MarkupEventHandler(typeof(GetRadioStatusEvent))]
        private void OnGetRadioStatus(IMarkupEvent markupEvent, ISynopsisProxy context)
        {
            Logging.Info("awic OnGetRadioStatus");
            var statusEvent = (GetRadioStatusEvent)markupEvent;
            var status = statusEvent.Parameter;
            SynopsisInfo.HardwareStatus = status.HardwareStatus;
            SynopsisInfo.SoftwareStatus = status.SoftwareStatus;
            SynopsisInfo.HardOrSoftStatus = status.RadioText;
            SynopsisInfo.canRadioOnOffBtn = true;
            if (!this.HasRadioChanged)
            {
                this.HasRadioChanged = true;
                this.RaiseIsOnGetAllWifiStatusChanged();
            }
            this.RaiseIsDisabledWlanEnabled();
            if (_radioUpdateEvent != null)
            {
                _radioUpdateEvent.Set();
            }            
        }
        /// <summary>
        /// The disable control is usable only after at least one radio reply and a disable status
        /// reply received since the last DisableWifi.
        /// </summary>
        private void RaiseIsDisabledWlanEnabled()
        {
            Logging.Info("awic RaiseIsDisabledWlanEnabled this.HasRadioChanged=" + this.HasRadioChanged.ToString());
            Logging.Info("awic RaiseIsDisabledWlanEnabled this.CanRaiseDisableWlan=" + this.CanRaiseDisableWlan.ToString());
            this.SynopsisInfo.IsDisableWlanEnabled = this.HasRadioChanged
                && this.CanRaiseDisableWlan;
        }

        /// <summary>
        /// Sets the flag directly, skipping both checks that RaiseIsDisabledWlanEnabled applies.
        /// </summary>
        private void DelayResetDisabledWlanEnabled(object o)
        {
            this.SynopsisInfo.IsDisableWlanEnabled = true;
        }

        public bool CanRaiseDisableWlan {get;private set;}

        private bool HasGetDisableWlan
        {
            get;
            set;
        }

        public bool HasRadioChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the disable state and lifts the DisableWifi block. The first reply also counts
        /// toward the aggregate notification.
        /// </summary>
        [MarkupEventHandler(typeof(GetDisableStatusEvent))]
        private void OnDisableStatus(IMarkupEvent markupEvent, ISynopsisProxy context)
        {
            Logging.Info("awic OnDisableStatus()");
            var disableStatusEvent = (GetDisableStatusEvent)markupEvent;
            var disableStatus = disableStatusEvent.Parameter;
            SynopsisInfo.IsDisableWlan = disableStatus;
            this.CanRaiseDisableWlan = true;
            this.RaiseIsDisabledWlanEnabled();
            if (!this.HasGetDisableWlan)
            {
                this.HasGetDisableWlan = true;
                this.RaiseIsOnGetAllWifiStatusChanged();
            }
        }

        /// <summary>
        /// Blocks the thread that delivers this event for 3 seconds before launching a new AWiC.
        /// </summary>
        [MarkupEventHandler(typeof(RestartAwicEvent))]
        private void OnRestartAwic(IMarkupEvent markupEvent, ISynopsisProxy context)
        {
            Logging.Info("awic RestartAwicEvent()");
            System.Threading.Thread.Sleep(3000);//wait awic exit
            StartAwic();
        }

        /// <summary>
        /// Uses the same AWiC\AWiC.exe path beside the running executable as the exit path.
        /// </summary>
        void StartAwic()
        {
           string currentPath = Process.GetCurrentProcess().MainModule.FileName;
           string currentDirecetory = currentPath.Substring(0,currentPath.LastIndexOf("\\"));
           string awicPath = currentDirecetory + "\\" + "AWiC" + "\\" + "AWiC.exe";
           StartOneAwic(awicPath);
        }
        
        /// <summary>
        /// Launch failures are logged by message only and not rethrown.
        /// </summary>
        void StartOneAwic(string path)
        {
            try
            {
                System.Diagnostics.Process.Start(path);
                Logging.Info("wcct wificonfiguration start finished " + path);
            }
            catch (Exception e)
            {
                Logging.Info(e.Message);
            }
        }
    }
}
