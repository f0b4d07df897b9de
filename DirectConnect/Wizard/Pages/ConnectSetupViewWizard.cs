using Pritebex.Toolkit;
using Pritebex.Toolkit.Wizards;
using Pritebex.DCWlan;

namespace DirectConnect.Wizard.Pages
{
    /// <summary>
    /// Wizard page for connecting to a chosen remote device. OnWizardEnter stores the device passed
    /// in args, and that setter re-queries both commands. Both commands are enabled only when a
    /// device is set and P2P is enabled. Quick connect passes the device to the DC context. The
    /// random-PIN connect stores the PIN it returns in Pin for display. Leaving the page is always
    /// allowed.
    /// </summary>
    [WizardRegistration("ConnectSetupView", typeof(ConnectSetupView))]
    public class ConnectSetupViewWizard : ObservableObject, IWizard
    {
        private DCP2PDevice _device;
        public DCP2PDevice RemoteDevice
        {
            get { return _device; }
            private set
            {
                // Notifies and re-queries the commands only on a change, because both CanExecute
                // checks depend on RemoteDevice.
                if (_device != value)
                {
                    _device = value;
                    RaisePropertyChanged("RemoteDevice");
                    QuickConnectCommand.RaiseCanExecuteChanged();
                    ConnectUsingRandomPinCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private string _pin;
        /// <summary>
        /// The PIN of the last connect by random PIN; the peer has to enter it.
        /// </summary>
        public string Pin
        {
            get { return _pin; }
            private set
            {
                if (_pin != value)
                {
                    _pin = value;
                    RaisePropertyChanged("Pin");
                }
            }
        }

        private DelegateCommand<object> _quickConnectCommand;
        public DelegateCommand<object> QuickConnectCommand
        {
            get { return _quickConnectCommand; }
            private set { _quickConnectCommand = value; }
        }

        private DelegateCommand<object> _connectUsingRandomPinCommand;
        public DelegateCommand<object> ConnectUsingRandomPinCommand
        {
            get { return _connectUsingRandomPinCommand; }
            private set { _connectUsingRandomPinCommand = value; }
        }

        public ConnectSetupViewWizard()
        {
            // Both commands are created here, before any RemoteDevice assignment, because the
            // RemoteDevice setter calls RaiseCanExecuteChanged on them.
            QuickConnectCommand = new DelegateCommand<object>(QuickConnect, CanQuickConnect);
            ConnectUsingRandomPinCommand = new DelegateCommand<object>(ConnectUsingRandomPin, CanConnectUsingRandomPin);
        }

        private void QuickConnect(object parameter)
        {
            // The DC context is looked up on every call rather than stored.
            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            dcContext.QuickConnect(RemoteDevice);
        }

        private bool CanQuickConnect(object parameter)
        {
            // The P2P check is read fresh on each query. This class raises CanExecuteChanged only
            // from the RemoteDevice setter.
            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            return RemoteDevice != null && dcContext.GetIsP2PEnabled();
        }

        private void ConnectUsingRandomPin(object parameter)
        {
            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            // Pin is replaced by the returned value. A notification is raised only if the value
            // differs.
            Pin = dcContext.ConnectUsingRandomPin(RemoteDevice);
        }

        private bool CanConnectUsingRandomPin(object parameter)
        {
            var dcContext = ServiceLocator.GetInstance<IDCContext>();
            return RemoteDevice != null && dcContext.GetIsP2PEnabled();
        }

        public void OnWizardEnter(IWizardService service, WizardEnterMethod method, object args)
        {
            // An args value that is not a DCP2PDevice throws InvalidCastException. A null args
            // clears the device and disables both commands.
            RemoteDevice = (DCP2PDevice)args;
        }

        public bool OnWizardExiting(IWizardService service, WizardExitMethod method)
        {
            // Returning true lets every kind of exit go ahead.
            return true;
        }
    }
}
