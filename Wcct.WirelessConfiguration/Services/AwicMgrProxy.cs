/*
 * Stops an external manager process when the application is shutting down or the user session
 * disconnects. Each exit path checks whether the IPC channel to that process is Available. If it
 * is, an ExitAwicCommand tagged with IPC_PROXY is sent through the base class's command
 * transmitter. If it isn't, a command cannot be sent, so the process is killed by image name and
 * by a path built from the current executable's folder. The constructor runs Initialize and then
 * wires the application-disposing and session-switch handlers. The transmitter, event processor
 * and IPC state hooks are left empty.
 */
namespace Wcct.WirelessConfiguration.Services
{
    using System;
    using System.Diagnostics;
    using Pritebex.Remoting;
    using Pritebex.Toolkit;
    using Infrastructure;
    using Microsoft.Win32;

    public class AwicMgrProxy : ProxyBase<IAwicMgrProxy>, IAwicMgrProxy
    {
        public const string IPC_PROXY = "WCCT";
        public const int IPC_CONTROL_PORT = 7000;

        public AwicMgrProxy()
            : base(IPC_CONTROL_PORT)
        {
            this.Initialize();

            // The service locator must already supply IAppClosable, because the result is used
            // without a null check.
            IAppClosable appClosable = ServiceLocator.GetInstance<IAppClosable>();
            appClosable.Disposing += this.OnApplicationDisposing;

            // Console and remote disconnects reach SystemEvents_SessionSwitch through this static
            // Microsoft.Win32 event.
            SystemEvents.SessionSwitch += this.SystemEvents_SessionSwitch;
        }

        #region ISynopsisProxy Members

        /// <summary>
        /// The process is only stopped when ProcessHanlde reports the current process session as
        /// active; otherwise this handler just logs.
        /// </summary>
        void OnApplicationDisposing(object sender, EventArgs e)
        {

            if (ProcessHanlde.GetIsProcessSessionActive())
            {
                if (!this.IsAvailable)
                {
                    ExitAwicMgrWhenNoConnected();

                    Logging.Info("AwicMgrProxy OnApplicationDisposing ExitAwicDiagWhenNoConnected");
                    return;
                }

                ExitAwicCommand cmd = new ExitAwicCommand();
                cmd.Source = IPC_PROXY;
                this.SendCommand(cmd);
                Logging.Info("AwicMgrProxy = ProcessHanlde.GetIsProcessSessionActive()");
            }
            else
            {
                Logging.Info("AwicMgrProxy ! ProcessHanlde.GetIsProcessSessionActive()");
            }

        }

        /// <summary>
        /// Both disconnect reasons are handled like application disposing, except that the session
        /// check is skipped; RemoteConnect and every other reason do nothing.
        /// </summary>
        void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleDisconnect:
                case SessionSwitchReason.RemoteDisconnect:
                    Logging.Info("AwicMgrProxy SessionSwitchReason.ConsoleDisconnect");
                    if (!this.IsAvailable)
                    {
                        ExitAwicMgrWhenNoConnected();
                        Logging.Info("AwicMgrProxy SessionSwitchReason.ConsoleDisconnect ExitAwicMgrWhenNoConnected");
                        return;
                    }
                    Logging.Info("AwicMgrProxy SessionSwitchReason.ConsoleDisconnect ExitAwicMgr by command");
                    ExitAwicCommand cmd = new ExitAwicCommand();
                    cmd.Source = IPC_PROXY;
                    this.SendCommand(cmd);
                    break;
                case SessionSwitchReason.RemoteConnect:
                default:
                    break;
            }
        }

        /// <summary>
        /// For a main module at X:\Tools\app.exe the target path becomes X:\Tools\AWiC\AWiCMgr.exe;
        /// a file name without a backslash would make Substring throw.
        /// </summary>
        private void ExitAwicMgrWhenNoConnected()
        {
            string name = "AWiCMgr";
            string tempMainModule = Process.GetCurrentProcess().MainModule.FileName;
            string tempDir = tempMainModule.Substring(0,
                tempMainModule.LastIndexOf("\\"));
            string exePath = tempDir + "\\AWiC\\" + name + ".exe";

            ProcessHanlde.KillImageMatchPath(name, exePath);

        }

        #endregion

        #region IAwicMgrProxy Members

        public bool IsAvailable
        {
            get
            {
                // Both exit paths use this check to choose between sending a command and killing
                // the process.
                return this.Ipc.State == IpcState.Available;
            }
        }

        public void SendCommand(IMarkupCommand markupCommand)
        {
            this.CommandTransmitter.SendData(markupCommand, this);
        }

        #endregion

        #region IProxyContext Members

        /// <summary>
        /// Returning this instance makes the proxy its own IAwicMgrProxy context for the base
        /// class.
        /// </summary>
        protected override IAwicMgrProxy Context
        {
            get { return this; }
        }

        #endregion

        #region DataTransferableBase Members

        protected override void ConfigureCommandTransmitter()
        {
            // Do nothing
        }

        protected override void ConfigureEventProcessor()
        {
            // Do nothing
        }

        #endregion

        protected override void OnIpcStateChanged(IIpc ipc)
        {
            // Do nothing
        }
    }
}
