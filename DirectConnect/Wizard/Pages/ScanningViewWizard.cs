/*
 * Backs the scanning page: its peer list and status come from the IDCContext that ServiceLocator
 * returns, and its Next command opens the connect setup page for the selected device. Entering
 * starts a scan and, given a connect result, updates the status; exiting stops the scan.
 */
using System.Collections.ObjectModel;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Wizards;
using Pritebex.DCWlan;

namespace DirectConnect.Wizard.Pages
{
    /// <summary>
    /// Registered under the name "ScanningView", the first page of the wizard. It scans while it is
    /// shown, and shows the result of the last connect when it is entered with one.
    /// </summary>
    [WizardRegistration("ScanningView", typeof(ScanningView))]
    public class ScanningViewWizard : ObservableObject, IWizard
    {
        /// <summary>
        /// Set on each enter; Next navigates through it.
        /// </summary>
        private IWizardService _service;

        /// <summary>
        /// Reads through to the context on every get, so the page shows the supplicant's current
        /// peers.
        /// </summary>
        public ReadOnlyObservableCollection<DCP2PDevice> Peers
        {
            get { return ServiceLocator.GetInstance<IDCContext>().Peers; }
        }

        private DCP2PDevice _selectedDevice;
        public DCP2PDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                if (_selectedDevice != value)
                {
                    _selectedDevice = value;
                    RaisePropertyChanged("SelectedDevice");
                    // Re-queries CanNext, so Next is enabled only while a device is selected.
                    NextCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            // Set only on an enter with a result; otherwise the last status stays.
            private set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        private DelegateCommand<object> _nextCommand;
        public DelegateCommand<object> NextCommand
        {
            get { return _nextCommand; }
            private set { _nextCommand = value; }
        }

        public ScanningViewWizard()
        {
            NextCommand = new DelegateCommand<object>(Next, CanNext);
        }

        /// <summary>
        /// WizardTo keeps this page in the journal, so the setup page can go back to it.
        /// </summary>
        private void Next(object parameter)
        {
            _service.WizardTo("ConnectSetupView", SelectedDevice);
        }

        private bool CanNext(object parameter)
        {
            return SelectedDevice != null;
        }

        public void OnWizardEnter(IWizardService service, WizardEnterMethod method, object args)
        {
            _service = service;

            var connectResult = args as DCP2PConnectResult;
            if (connectResult != null)
            {
                // A failed result for a peer named TV gives the status Could not connect to TV.
                var format = connectResult.State == DCP2PConnectResultState.Success ? "Connected to {0}" : "Could not connect to {0}";
                Status = string.Format(format, connectResult.Target.name);
            }

            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            // StartScanning pushes a scanning state over a connection or hosted group, and starts
            // no find while connecting.
            dcContext.StartScanning();
        }

        public bool OnWizardExiting(IWizardService service, WizardExitMethod method)
        {
            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            // Every exit stops the scan; when the scan was pushed over a connection, the state
            // returns to it.
            dcContext.StopScanning();
            return true;
        }
    }
}
