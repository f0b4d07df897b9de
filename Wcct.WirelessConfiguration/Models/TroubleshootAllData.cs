/*
 * Gathers the bindable state of a troubleshooting screen: adapter names and profiles, current and
 * advanced status, diagnostics results and the run state. Most setters raise PropertyChanged only
 * when != reports a difference. The run-state setter also makes the start and stop commands
 * recheck whether they can execute. ZeroSelf resets everything, clearing the collections in place
 * so that views bound to them keep the same instances.
 */
using System.ComponentModel;
using Wcct.WirelessConfiguration.Services;
using System.Collections.ObjectModel;
using Pritebex.Toolkit;

namespace Wcct.WirelessConfiguration.Models
{
    public class TroubleshootAllData : INotifyPropertyChanged
    {

        /// <summary>
        /// Set from outside; RaiseBtn skips whichever of the two commands is still null.
        /// </summary>
        public DelegateCommand<object> StopTroubleShootCommand
        {
            get;
            set;
        }
        public DelegateCommand<object> StartTroubleShootCommand
        {
            get;
            set;
        }        


        /// <summary>
        /// Asks both commands to re-evaluate CanExecute so bound buttons enable or disable; it runs
        /// only after TroubleshootingRun actually changes.
        /// </summary>
        private void RaiseBtn()
        {
            if (null != StartTroubleShootCommand)
            {
                StartTroubleShootCommand.RaiseCanExecuteChanged();
            }
            if (null != StopTroubleShootCommand)
            {
                StopTroubleShootCommand.RaiseCanExecuteChanged();
            }            
        }


        private ObservableCollection<string> _adapterListData;
        private string _adapterName = string.Empty;
        private Wcct.WirelessConfiguration.Models.Troubleshoot.CurrentStatus _currentStatusData;
        private Wcct.WirelessConfiguration.Models.Troubleshoot.AdvancedStatus _advancedStatusData;
        private TroubleShootingRunStaus _troubleshootingRun;
        private Wcct.WirelessConfiguration.Models.Troubleshoot.DiaDiagnostics _diaDiagnosticsData;

        public TroubleshootAllData()
        {
            _adapterListData = new ObservableCollection<string>();
            _currentStatusData = new Troubleshoot.CurrentStatus();
            _advancedStatusData = new Troubleshoot.AdvancedStatus();
            TroubleshootingData = new ObservableCollection<Troubleshoot.Troubleshooting>();
            _diaDiagnosticsData = new Troubleshoot.DiaDiagnostics();
            _troubleshootingRun = TroubleShootingRunStaus.None;

            _adapterProfiles = new ObservableCollection<AdapterProfile>();
            // The read-only wrapper views _adapterProfiles itself, so items added to or cleared
            // from that collection show through AdapterProfiles; it must be built after
            // _adapterProfiles exists.
            _readOnlyAdapterProfiles = new ReadOnlyObservableCollection<AdapterProfile>(_adapterProfiles);
        }
        
        /// <summary>
        /// Collections are cleared rather than replaced, because the read-only wrapper and any
        /// bindings hold these exact instances. Status objects are replaced through their setters
        /// so listeners are told. The current status here is built with the argument true, unlike
        /// the constructor's parameterless one.
        /// </summary>
        public void ZeroSelf()
        {
            _adapterListData.Clear();
            _adapterProfiles.Clear();
            AdapterName = string.Empty;
            CurrentStatusData = new Troubleshoot.CurrentStatus(true);
            AdvancedStatusData = new Troubleshoot.AdvancedStatus();
            // Going through the setter means that, if the state was not None, both commands are
            // also refreshed through RaiseBtn.
            TroubleshootingRun = TroubleShootingRunStaus.None;
            TroubleshootingData.Clear();
            DiaDiagnosticsData = new Troubleshoot.DiaDiagnostics();
        }

        #region DataBinding

        /// <summary>
        /// Adapter Info
        /// </summary>
        public ObservableCollection<string> AdapterListData
        {
            get
            {
                return _adapterListData;
            }
        }
        

        /// <summary>
        /// Public, so code elsewhere can fill it directly; AdapterProfiles exposes the same items
        /// read-only.
        /// </summary>
        public ObservableCollection<AdapterProfile> _adapterProfiles;
        public ReadOnlyObservableCollection<AdapterProfile> _readOnlyAdapterProfiles;

        public ReadOnlyObservableCollection<AdapterProfile> AdapterProfiles
        {
            get
            {
                return _readOnlyAdapterProfiles;
            }
        }

        public string AdapterName
        {
            get
            {
                return _adapterName;
            }
            set
            {
                // Strings compare by value, so assigning equal text raises no notification.
                if (_adapterName != value)
                {
                    _adapterName = value;
                    RaiseChanged("AdapterName");
                }
            }
        }

        /// <summary>
        /// CurrentStat
        /// </summary>
        public Troubleshoot.CurrentStatus CurrentStatusData
        {
            get
            {
                return _currentStatusData;
            }
            set
            {
                // Assigning the value already held raises nothing; only a value that != treats as
                // different raises CurrentStatusData.
                if (_currentStatusData != value)
                {
                    _currentStatusData = value;
                    RaiseChanged("CurrentStatusData");
                }
            }
        }

        /// <summary>
        /// AdvancedStatus
        /// </summary>
        public Troubleshoot.AdvancedStatus AdvancedStatusData
        {
            get
            {
                return _advancedStatusData;
            }
            set
            {
                if (_advancedStatusData != value)
                {
                    _advancedStatusData = value;
                    RaiseChanged("AdvancedStatusData");
                }
            }
        }

        public TroubleShootingRunStaus TroubleshootingRun
        {
            get
            {
                return _troubleshootingRun;
            }
            set
            {
                if (_troubleshootingRun != value)
                {
                    _troubleshootingRun = value;
                    RaiseChanged("TroubleshootingRun");
                    // Notifies bindings before refreshing the commands, so both see the new run
                    // state already stored.
                    RaiseBtn();
                }
            }
        }
        /// <summary>
        /// TroubleshootingData
        /// </summary>
        public ObservableCollection<Troubleshoot.Troubleshooting> TroubleshootingData
        {
            // Plain auto-property: replacing the collection raises no PropertyChanged, so bindings
            // only follow changes made to the existing instance, as ZeroSelf does by clearing it.
            get;
            set;
        }
        /// <summary>
        /// DiaDiagnosticsData
        /// </summary>
        public Troubleshoot.DiaDiagnostics DiaDiagnosticsData
        {
            get
            {
                return _diaDiagnosticsData;
            }
            set
            {
                if (_diaDiagnosticsData != value)
                {
                    _diaDiagnosticsData = value;
                    RaiseChanged("DiaDiagnosticsData");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing without subscribers; the string must match the property name exactly for a
        /// binding to refresh.
        /// </summary>
        private void RaiseChanged(string prop)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion
    }
}
