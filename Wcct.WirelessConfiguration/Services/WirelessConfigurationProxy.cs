/*
 * Sends commands to a helper process over an IPC connection on port 7001 and copies its replies
 * into shared models. Each Get or Start method builds a command and passes it to
 * CommandTransmitter.SendData. A data filter stamps the command's Source before it goes out.
 * Replies arrive as events that are routed to the handlers registered in ConfigureEventProcessor.
 * Those handlers cast the event and write its Parameter into TroubleshootData or WiFiInfor. IPC
 * state changes and card plug-out raise their own events, and the helper is shut down when the
 * application raises Disposing.
 */
using System;
using System.Diagnostics;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// Talks to the diagnostics helper over its port: the Get and Start methods send a command, and
    /// the replies are written into TroubleshootData and WiFiInfor.
    /// </summary>
    public class WirelessConfigurationProxy : ProxyBase<IWirelessConfigurationProxy>, IWirelessConfigurationProxy
    {
        /// <summary>
        /// ConfigureMarkupCommand writes this value into the Source of every outgoing command,
        /// including the exit command sent during disposal.
        /// </summary>
        public const string IPC_PROXY = "WCCT";
        // The IPC port of the diagnostics helper.
        public const int IPC_DIAG_PORT = 7001;

        public WirelessConfigurationProxy() : base(IPC_DIAG_PORT)
        {
            // Set before Initialize, since view models read it as soon as the proxy is registered.
            this.TroubleshootData = new TroubleshootAllData();
            // The card is assumed present at start. Only OnCardPlugOut changes this, and it only
            // ever sets false, so nothing in this class marks the card as back in.
            this.IsCardIn = true;
            Initialize();

            // Attaching to Disposing here ties helper shutdown to the application's lifetime for
            // as long as this proxy exists.
            IAppClosable appClosable = ServiceLocator.GetInstance<IAppClosable>();
            appClosable.Disposing += this.OnApplicationDisposing;
        }

        /// <summary>
        /// When the session is active, a live IPC channel lets the helper exit by command; without
        /// one, the process is killed by path.
        /// </summary>
        void OnApplicationDisposing(object sender, EventArgs e)
        {
            if (ProcessHanlde.GetIsProcessSessionActive())
            {
                if (!this.IsAvailable)
                {
                    ExitAwicDiagWhenNoConnected();
                    Logging.Info("WirelessConfigurationProxy OnApplicationDisposing ExitAwicDiagWhenNoConnected");
                    return;
                }

                // The exit command passes through the same data filter as every other command, so
                // it carries the same Source stamp.
                this.CommandTransmitter.SendData(new ExitAwicCommand(), this);
                Logging.Info("WirelessConfigurationProxy = ProcessHanlde.GetIsProcessSessionActive()");
            }
            else
            {
                // When the session is not active, nothing is sent and nothing is killed; the event
                // is only logged.
                Logging.Info("WirelessConfigurationProxy ! ProcessHanlde.GetIsProcessSessionActive()");
            }
        }

        /// <summary>
        /// Kills the helper only if its image sits under the ihvs folder next to this executable.
        /// </summary>
        private void ExitAwicDiagWhenNoConnected()
        {
            string name = "AWiCDiag";
            string tempMainModule = Process.GetCurrentProcess().MainModule.FileName;
            // The directory is everything before the last backslash. For example,
            // "C:\App\wcct.exe" gives "C:\App", and so exePath becomes "C:\App\ihvs\AWiCDiag.exe".
            // A path with no backslash makes LastIndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            string tempDir = tempMainModule.Substring(0,
                tempMainModule.LastIndexOf("\\"));
            string exePath = tempDir + "\\ihvs\\" + name + ".exe";

            ProcessHanlde.KillImageMatchPath(name, exePath);
        }

        #region IsAvailble Changed
        public bool IsAvailable
        {
            // Derived from Ipc.State on every read with no cached flag, so it is true only while
            // the state is exactly Connected.
            get { return Ipc.State == IpcState.Connected; }
        }

        public event EventHandler IsAvailbleChanged;

        private void RaiseIsAvailbleChanged()
        {
            // The null check skips raising when there are no subscribers. The same pattern is used
            // in RaiseIsCardPlugOutChanged.
            if (IsAvailbleChanged != null)
            {
                IsAvailbleChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IsCardPlugOutChanged
        public bool IsCardIn { get; private set; }

        public event EventHandler IsCardPlugOutChanged;

        private void RaiseIsCardPlugOutChanged()
        {
            if (IsCardPlugOutChanged != null)
            {
                IsCardPlugOutChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Assigned once in the constructor behind a private setter. Handlers change its contents
        /// rather than replacing it, so holders of this reference keep seeing updates.
        /// </summary>
        public TroubleshootAllData TroubleshootData { get; private set; }

        /// <summary>
        /// OnGetWifiInfo copies fields into this object instead of creating one. It must therefore
        /// be assigned from outside before a GetWifiInfoEvent arrives, or the handler dereferences
        /// null.
        /// </summary>
        public WiFiInformation WiFiInfor { get; set; }

        #region Overrides of ProxyBase<IWirelessConfigurationProxy>

        protected override IWirelessConfigurationProxy Context
        {
            // The proxy is its own context, so the filter and handlers receive this instance as
            // their proxy or context argument. The handlers shown use this instead of that
            // argument.
            get { return this; }
        }

        protected override void ConfigureCommandTransmitter()
        {
            this.CommandTransmitter.AddDataFilter(ConfigureMarkupCommand);
        }

        /// <summary>
        /// Stamps every outgoing command with the proxy source and lets it pass.
        /// </summary>
        private static bool ConfigureMarkupCommand(IMarkupCommand markupCommand, IWirelessConfigurationProxy proxy)
        {
            markupCommand.Source = IPC_PROXY;
            return true;
        }

        protected override void ConfigureEventProcessor()
        {
            // One handler is registered by type. The other nine are instance methods, each tagged
            // with a MarkupEventHandler attribute naming the event type it casts to.
            this.EventProcessor.AddEventHandler<UpdateWCStautsHandler>();
            this.EventProcessor.AddEventHandler(this.OnGetAdapterlist);
            this.EventProcessor.AddEventHandler(this.OnGetAdapterProfiles);
            this.EventProcessor.AddEventHandler(this.OnGetCurrentStatus);
            this.EventProcessor.AddEventHandler(this.OnGetAdvancedStatus);
            this.EventProcessor.AddEventHandler(this.OnStartTroubleshooting);
            this.EventProcessor.AddEventHandler(this.OnGetDcStatistics);
            this.EventProcessor.AddEventHandler(this.OnStopTest);
            this.EventProcessor.AddEventHandler(this.OnCardPlugOut);
            this.EventProcessor.AddEventHandler(this.OnGetWifiInfo);
        }

        protected override void OnIpcStateChanged(IIpc ipc)
        {
            Logging.Info("WirelessConfigurationProxy ipc state=" + ipc.State.ToString());
            // Raised on every state change, not only on connecting, so subscribers should re-read
            // IsAvailable rather than assume a direction.
            RaiseIsAvailbleChanged();
        }
        #endregion

        #region Commands
        public void GetAdapterlist()
        {
            this.CommandTransmitter.SendData(new GetAdpaterListCommand(), this);
        }

        public void GetAdpaterProfiles()
        {
            this.CommandTransmitter.SendData(new GetAdpaterProfilesCommand(), this);
        }

        public void GetCurrentStatus()
        {
            this.CommandTransmitter.SendData(new GetCurrentStatusCommand(), this);
        }

        public void GetAdvancedStatus()
        {
            this.CommandTransmitter.SendData(new GetAdvancedStatusCommand(), this);
        }

        /// <summary>
        /// Each run starts with an empty output list; the helper appends one line per event.
        /// </summary>
        public void StartTroubleshooting(TroubleshootProfile profile)
        {
            this.TroubleshootData.TroubleshootingData.Clear();
            var command = new StartTroubleshootingCommand();
            // The profile is passed through as the command parameter with no null check or
            // validation here.
            command.Parameter = profile;
            this.CommandTransmitter.SendData(command, this);
        }

        public void GetDcStatistics()
        {
            this.CommandTransmitter.SendData(new GetDCStatisticsCommand(), this);
        }

        public void StopTest()
        {
            this.CommandTransmitter.SendData(new StopTestCommand(), this);
        }

        public void GetWifiInfo()
        {
            this.CommandTransmitter.SendData(new GetWifiInfoCommand(), this);
        }

        /// <summary>
        /// The helper has no command for it and the caller ignores the result, so nothing is sent.
        /// </summary>
        public void GetIsCcxAdapter()
        {
        }
        #endregion

        #region Event handlers
        [MarkupEventHandler(typeof(GetAdapterlistEvent))]
        private void OnGetAdapterlist(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            var adapterList = ((GetAdapterlistEvent)markupEvent).Parameter;
            // The single list parameter is stored twice: as AdapterName and as the only element of
            // AdapterListData. The Clear before Add keeps that list at exactly one item.
            this.TroubleshootData.AdapterName = adapterList;
            this.TroubleshootData.AdapterListData.Clear();
            this.TroubleshootData.AdapterListData.Add(adapterList);
        }

        /// <summary>
        /// Clear then Add, so the view model sees the Reset before the new profiles.
        /// </summary>
        [MarkupEventHandler(typeof(GetAdapterProfilesEvent))]
        private void OnGetAdapterProfiles(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            var profiles = ((GetAdapterProfilesEvent)markupEvent).Parameter;
            this.TroubleshootData._adapterProfiles.Clear();
            // An empty profiles sequence leaves the collection empty after the Clear, which clears
            // any previously shown profiles.
            foreach (AdapterProfile profile in profiles)
            {
                this.TroubleshootData._adapterProfiles.Add(profile);
            }
        }

        [MarkupEventHandler(typeof(GetCurrentStatusEvent))]
        private void OnGetCurrentStatus(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            this.TroubleshootData.CurrentStatusData = ((GetCurrentStatusEvent)markupEvent).Parameter;
        }

        [MarkupEventHandler(typeof(GetAdvancedStatusEvent))]
        private void OnGetAdvancedStatus(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            this.TroubleshootData.AdvancedStatusData = ((GetAdvancedStatusEvent)markupEvent).Parameter;
        }

        [MarkupEventHandler(typeof(GetDCStatisticsEvent))]
        private void OnGetDcStatistics(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            this.TroubleshootData.DiaDiagnosticsData = ((GetDCStatisticsEvent)markupEvent).Parameter;
        }

        [MarkupEventHandler(typeof(StartTroubleshootingEvent))]
        private void OnStartTroubleshooting(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            // Each event appends one line and marks the run as running, even if it was already
            // running.
            this.TroubleshootData.TroubleshootingData.Add(((StartTroubleshootingEvent)markupEvent).Parameter);
            this.TroubleshootData.TroubleshootingRun = TroubleShootingRunStaus.TroubleShootingRunning;
        }

        [MarkupEventHandler(typeof(StopTestEvent))]
        private void OnStopTest(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            // This is the only place the run status becomes complete. A StopTestEvent sets it
            // regardless of whether any troubleshooting lines arrived.
            this.TroubleshootData.TroubleshootingRun = TroubleShootingRunStaus.TroubleShootingComplete;
        }

        [MarkupEventHandler(typeof(CardPlugOutEvent))]
        private void OnCardPlugOut(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            Logging.Info("WirelessConfigurationProxy card plug out");
            // The flag is set before the event is raised, so subscribers reading IsCardIn inside
            // their handlers see false.
            this.IsCardIn = false;
            RaiseIsCardPlugOutChanged();
        }

        /// <summary>
        /// The reply spells the location Loacation; the model calls it Location.
        /// </summary>
        [MarkupEventHandler(typeof(GetWifiInfoEvent))]
        private void OnGetWifiInfo(IMarkupEvent markupEvent, IWirelessConfigurationProxy context)
        {
            var wifiInfo = ((GetWifiInfoEvent)markupEvent).Parameter;
            // Only these three fields are copied. Any other members of WiFiInfor keep their
            // previous values.
            this.WiFiInfor.Chipset = wifiInfo.Chipset;
            this.WiFiInfor.Channel = wifiInfo.Channel;
            this.WiFiInfor.Location = wifiInfo.Loacation;
        }
        #endregion
    }
}
