using System;
using System.Runtime.InteropServices;
using System.Windows;
using DCWpaSupplicantLib;
using DirectConnect.Wizard.Pages;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using Pritebex.Toolkit.Wizards;

namespace DirectConnect
{
    /// <summary>
    /// Starts the wizard on the scanning page and listens for markup commands on port 7010. The
    /// application has no main window; only the exit command ends it.
    /// </summary>
    public partial class App : Application, IMainClosable, IPodIpcObserver
    {
        private const int CommandPort = 7010;

        private PodIpc _ipc;
        private MarkupCommandProcessor<IDCManagamentContext> _commandProcessor;
        private IDCManagamentContext _managamentContext;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // The logger comes first, because Logging resolves it once.
            ServiceKit.Register<ILogger>(new TraceLogger());
            ServiceKit.Register<IMainClosable>(this);

            var dcContext = new DCContext(new DCWpaSupplicant(Environment.MachineName, "1-0050F204-1", 7));
            ServiceKit.Register<IDCContext>(dcContext);

            var wizardService = WizardService.Create();
            wizardService.RegisterPage<ScanningViewWizard>();
            wizardService.RegisterPage<ConnectSetupViewWizard>();
            ServiceKit.Register<IWizardService>(wizardService);

            _managamentContext = new DCManagamentContext(dcContext, wizardService);
            ServiceKit.Register<IDCManagamentContext>(_managamentContext);

            _commandProcessor = new MarkupCommandProcessor<IDCManagamentContext>();
            _commandProcessor.AddCommandHandler<DCScanDevicesUICommandHandler>();
            _commandProcessor.AddCommandHandler<DCExitApplicationCommandHandler>();

            _ipc = PodIpc.CreateTcpIpc(CommandPort, false, this);

            wizardService.GoTo("ScanningView");
        }

        /// <summary>
        /// Runs on the channel's thread; the bytes are only valid during the call, so they are
        /// copied before the command is handled on the UI thread.
        /// </summary>
        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            var bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, (int)dataSize);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    _commandProcessor.Process(bytes, _managamentContext);
                }
                catch (Exception ex)
                {
                    Logging.Error(ex.ToString());
                }
            }));
        }

        public void TryCloseApplication()
        {
            Shutdown();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_ipc != null)
            {
                _ipc.Dispose();
            }
            ServiceKit.Close();

            base.OnExit(e);
        }
    }
}
