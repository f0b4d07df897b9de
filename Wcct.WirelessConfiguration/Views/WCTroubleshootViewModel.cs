/*
 * Drives the troubleshooting page through IWirelessConfigurationProxy and its shared
 * TroubleshootData. The constructor builds five commands and stores the start and stop commands on
 * TroubleshootData. OnNavigatedTo subscribes to the proxy's availability and card events and to
 * three collections, selects an initial adapter and profile, and creates the DC statistics timer.
 * OnNavigatedFrom undoes all of this and disposes the timer. Start and stop are enabled according
 * to the shared run status, the selected mode and the selected profile. A separate card-lost list
 * holds a fixed three-line message and can be saved to a text file.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Timers;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using static Wcct.WirelessConfiguration.Models.Troubleshoot;
using Wcct.WirelessConfiguration.Services;
using Timer = System.Timers.Timer;

namespace Wcct.WirelessConfiguration.Views
{
    public class WCTroubleshootViewModel : ObservableObject, INavigationAware
    {
        #region Construction

        public WCTroubleshootViewModel()
        {
            // Stored for createTimer, which passes it to TimerTool.CreateTimter together with the
            // polling callback.
            SynchronizationContext = SynchronizationContext.Current;

            _configProxy = ServiceLocator.GetInstance<IWirelessConfigurationProxy>();

            // DelegateCommand re-queries its can-execute delegate only when RaiseCanExecuteChanged
            // is called. The setters of TroubleshootAdapterProfile and TroubleshootMode do this,
            // because CanStartTroubleShoot reads both.
            StartTroubleShootCommand = new DelegateCommand<object>(StartTroubleShoot, CanStartTroubleShoot);
            StartTroubleShootCardLostCommand = new DelegateCommand<object>(StartTroubleShootCardLost, CanStartTroubleShootCardLost);
            SaveToFileCommand = new DelegateCommand<object>(SaveToFile, CanSaveToFile);
            StopTroubleShootCommand = new DelegateCommand<object>(StopTroubleShoot, CanStopTroubleShoot);
            SaveToFileCardLostCommand = new DelegateCommand<object>(SaveToFileCardLost, CanSaveToFileCardLost);

            // This runs on every construction, so the commands of the most recently built view
            // model replace any earlier ones on the shared TroubleshootData.
            _configProxy.TroubleshootData.StartTroubleShootCommand = StartTroubleShootCommand;
            _configProxy.TroubleshootData.StopTroubleShootCommand = StopTroubleShootCommand;
        }

        #endregion Construction

        #region Public Properties

        /// <summary>
        /// Can call this method start troubleshoot
        /// </summary>
        /// <returns>true can be</returns>
        public bool IsAvailble
        {
            get
            {
                Logging.Info("WCTroubleshootViewModel get IsAvailble _configProxy.IsAvailable=" + _configProxy.IsAvailable);
                Logging.Info("WCTroubleshootViewMode get IsAvailble _configProxy.IsCardIn=" + _configProxy.IsCardIn);
                // Both flags are read fresh on each get, and each read is logged. The result is
                // true only when the proxy is available and the card is in.
                return _configProxy.IsAvailable && _configProxy.IsCardIn;
            }
        }
        /// <summary>
        /// Card is in 
        /// </summary>
        /// <returns>true is yes</returns>
        public bool IsCardIn
        {
            get
            {
                Logging.Info("WCTroubleshootViewMode get IsCardIn _configProxy.IsCardIn=" + _configProxy.IsCardIn);
                return _configProxy.IsCardIn;
            }
        }

        #endregion Public Properties

        #region Properties

        /// <summary>
        /// Gets Command start troubleshoot
        /// </summary>
        public DelegateCommand<object> StartTroubleShootCommand
        {
            get
            {
                return _startTroubleShootCommand;
            }

            set
            {
                if (_startTroubleShootCommand == value)
                {
                    return;
                }

                _startTroubleShootCommand = value;
                RaisePropertyChanged("StartTroubleShootCommand");
            }
        }

        #endregion Properties

        #region Command handlers

        private void StartTroubleShoot(object parameter)
        {
            // A null ProfileName is sent when no adapter profile is selected.
            var profile = new TroubleshootProfile
            {
                Mode = this.TroubleshootMode,
                ProfileName = this.TroubleshootAdapterProfile != null ? this.TroubleshootAdapterProfile.Name : null
            };

            this._configProxy.StartTroubleshooting(profile);
        }

        private bool CanStartTroubleShoot(object parameter)
        {
            // Start is refused while a run is going, and allowed in any other state.
            if (_configProxy.TroubleshootData.TroubleshootingRun == TroubleShootingRunStaus.TroubleShootingRunning)
            {
                return false;
            }
         
            // Example: NetworkManaged with a selected profile whose IsCcxSupported is false gives
            // false, and NetworkManaged with no profile also gives false; any other mode gives
            // true whatever the profile.
            return this.TroubleshootMode != TroubleshootMode.NetworkManaged ||
                   (this.TroubleshootAdapterProfile != null && this.TroubleshootAdapterProfile.IsCcxSupported);
        }


        /// <summary>
        /// Gets Command Stop troubleshoot
        /// </summary>
        public DelegateCommand<object> StopTroubleShootCommand
        {
            get
            {
                return _stopTroubleShootCommand;
            }

            set
            {
                if (_stopTroubleShootCommand == value)
                {
                    return;
                }

                _stopTroubleShootCommand = value;
                RaisePropertyChanged("StopTroubleShootCommand");
            }
        }

        private void StopTroubleShoot(object parameter)
        {
            _configProxy.StopTest();
        }

        private bool CanStopTroubleShoot(object parameter)
        {
            // The exact mirror of the first check in CanStartTroubleShoot, so at most one of start
            // and stop is enabled for a given run status.
            return _configProxy.TroubleshootData.TroubleshootingRun == TroubleShootingRunStaus.TroubleShootingRunning;
        }

        /// <summary>
        /// Gets Command Start tooubleshoot when card lost
        /// </summary>
        public DelegateCommand<object> StartTroubleShootCardLostCommand
        {
            get
            {
                return _startTroubleShootCardLostCommand;
            }

            set
            {
                if (_startTroubleShootCardLostCommand == value)
                {
                    return;
                }

                _startTroubleShootCardLostCommand = value;
                RaisePropertyChanged("StartTroubleShootCardLostCommand");
            }
        }

        private void StartTroubleShootCardLost(object parameter)
        {
            // Builds a new collection each time, which discards earlier entries. The auto-property
            // gives no notification, so the method raises it itself at the end.
            TroubleshootingDataCardLost = new ObservableCollection<Troubleshooting>();

            string card_lost_caption = ResourceManager.GetLocalization<string>("WirelessConfiguration/WCTroubleCartInsertCaption");
            string card_lost_recover_inserted_card_and_go = ResourceManager.GetLocalization<string>("WirelessConfiguration/WCTroubleCartInsertGo");
            string card_lost_starting_detect_if_card_lost = ResourceManager.GetLocalization<string>("WirelessConfiguration/WCTroubleCartInsertLost");

            Troubleshooting one = new Troubleshooting();
            one.text = card_lost_caption;
            one.outputType = 10;

            Troubleshooting two = new Troubleshooting();
            two.text = card_lost_recover_inserted_card_and_go;
            two.outputType = 0;

            Troubleshooting three = new Troubleshooting();
            three.text = card_lost_starting_detect_if_card_lost;
            three.outputType = 50;

            // The entries are added in a fixed order: caption first, then the two localized
            // messages.
            TroubleshootingDataCardLost.Add(one);
            TroubleshootingDataCardLost.Add(two);
            TroubleshootingDataCardLost.Add(three);

            base.RaisePropertyChanged("TroubleshootingDataCardLost");
        }

        private bool CanStartTroubleShootCardLost(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Gets Command Save trobleshooting to TXT file
        /// </summary>
        public DelegateCommand<object> SaveToFileCommand
        {
            get
            {
                return _saveToFileCommand;
            }

            set
            {
                if (_saveToFileCommand == value)
                {
                    return;
                }

                _saveToFileCommand = value;
                RaisePropertyChanged("SaveToFileCommand");
            }
        }

        private void SaveToFile(object parameter)
        {
            // Converts the proxy's shared list, not the copy returned by TroubleshootingData. The
            // can-execute delegate always returns true, so this also runs when the list is empty.
            SaveStringToTxtFile.save(TroubleshootingToString.Convert(this._configProxy.TroubleshootData.TroubleshootingData));
        }

        private bool CanSaveToFile(object parameter)
        {
            return true;
        }


        /// <summary>
        /// Gets Command Save tooubleshooting to txt file when card lost
        /// </summary>
        public DelegateCommand<object> SaveToFileCardLostCommand
        {
            get
            {
                return _saveToFileCardLostCommand;
            }

            set
            {
                if (_saveToFileCardLostCommand == value)
                {
                    return;
                }

                _saveToFileCardLostCommand = value;
                RaisePropertyChanged("SaveToFileCardLostCommand");
            }
        }

        private void SaveToFileCardLost(object parameter)
        {
            SaveStringToTxtFile.save(TroubleshootingToString.Convert(TroubleshootingDataCardLost));
        }

        private bool CanSaveToFileCardLost(object parameter)
        {
            return true;
        }

        #region AdapterListData
        public string SelectAdapter
        {
            get { return this._selectAdapter; }
            set
            {
                if (_selectAdapter != value)
                {
                    _selectAdapter = value;
                    RaisePropertyChanged("SelectAdapter");
                }
            }
        }

        /// <summary>
        /// Returns the proxy's collection itself, so AdapterList_CollectionChanged sees the same
        /// changes that the view sees.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> AdapterListData { get { return this._configProxy.TroubleshootData.AdapterListData; } }

        #endregion

        #region CCX Adapters

        public bool IsCcxAdapter
        {
            get
            {
                this._configProxy.GetIsCcxAdapter();
                return true;
            }
        }

        public AdapterProfile TroubleshootAdapterProfile
        {
            get
            {
                return _troubleshootAdapterProfile;
            }

            set
            {
                if (_troubleshootAdapterProfile == value)
                {
                    return;
                }

                _troubleshootAdapterProfile = value;
                RaisePropertyChanged("TroubleshootAdapterProfile");
                // Needed because CanStartTroubleShoot reads this profile's IsCcxSupported.
                StartTroubleShootCommand.RaiseCanExecuteChanged();
            }
        }

        public TroubleshootMode TroubleshootMode
        {
            get
            {
                return _troubleshootMode;
            }

            set
            {
                if (_troubleshootMode == value)
                {
                    return;
                }

                _troubleshootMode = value;

                RaisePropertyChanged("TroubleshootMode");
                StartTroubleShootCommand.RaiseCanExecuteChanged();
                StopTroubleShootCommand.RaiseCanExecuteChanged();
            }
        }

        public ReadOnlyObservableCollection<AdapterProfile> AdapterProfiles
        {
            get
            {
                return this._configProxy.TroubleshootData.AdapterProfiles;
            }
        }

        /// <summary>
        /// A Reset records the current selection; later Add events restore it by name. Example:
        /// "Office" is selected, the list is reset, then "Home" is added, so "Office" is not found
        /// and "Home" becomes selected as the first entry; then "Office" is added and is found
        /// again, so it is selected again. The recorded profile is never cleared, so later Add
        /// events keep preferring it.
        /// </summary>
        private void AdapterProfiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this._recordTroubleshootAdapterProfile = TroubleshootAdapterProfile;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                string profileName = this._recordTroubleshootAdapterProfile != null ? this._recordTroubleshootAdapterProfile.Name : null;
                TroubleshootAdapterProfile = AdapterProfiles.FirstOrDefault(p => p.Name == profileName);

                // Falls back to the first profile, which is null if the collection is empty.
                if (TroubleshootAdapterProfile == null)
                {
                    TroubleshootAdapterProfile = AdapterProfiles.FirstOrDefault();
                }

                if (!IsCcxAdapter)
                {
                    this.TroubleshootMode = TroubleshootMode.ClientManaged;
                }

                this.RaisePropertyChanged("IsCcxAdapter");
            }
        }

        /// <summary>
        /// Runs on every change to the list. The current adapter string is kept if it is still
        /// present; otherwise the first entry is selected, or null if the list is empty.
        /// </summary>
        private void AdapterList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            string selectedAdapter = this.SelectAdapter;
            SelectAdapter = AdapterListData.FirstOrDefault(p => p == selectedAdapter);

            if (SelectAdapter == null)
            {
                SelectAdapter = AdapterListData.FirstOrDefault();
            }
        }
        #endregion

        private void troubleshootingDataList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Makes bindings read TroubleshootingData again, and that getter builds a fresh copy.
            this.RaisePropertyChanged("TroubleshootingData");
        }

        public TroubleshootAllData TroubleshootData
        {
            get
            {
                return this._configProxy.TroubleshootData;
            }
        }

        public ObservableCollection<Troubleshooting> TroubleshootingData
        {
            get
            {
                // Each read returns a new collection holding the same item references. Changing
                // the copy leaves the shared list unchanged, and the copy does not follow later
                // changes.
                ObservableCollection<Troubleshooting> dataCopy = new ObservableCollection<Troubleshooting>();

                for (int i = 0; i < this._configProxy.TroubleshootData.TroubleshootingData.Count; i++)
                {
                    dataCopy.Add(this._configProxy.TroubleshootData.TroubleshootingData[i]);
                }

                return dataCopy;
            }
        }

        /// <summary>
        /// An auto-property with no notification. It is replaced in OnNavigatedTo, in
        /// StartTroubleShootCardLost and in Proxy_IsCardPlugOutChanged, and the last two raise the
        /// change themselves.
        /// </summary>
        public ObservableCollection<Troubleshooting> TroubleshootingDataCardLost { get; set; }
        #endregion Command handlers

        #region Private Methods
        private void createTimer()
        {
            // Called once per OnNavigatedTo, so each visit creates a new timer. The current
            // expansion state is passed along with the interval.
            timerGetDcStatistics = TimerTool.CreateTimter(SynchronizationContext, timespan, OnTimerGetDcStatisticsPostFunc, _isExpandedDiagnostics);
        }

        /// <summary>
        /// get GetDcStatistics when it is time
        /// </summary>
        /// <param name="obj">the object</param>
        private void OnTimerGetDcStatisticsPostFunc(object obj)
        {
            // Skips the poll while the proxy is unavailable.
            if (this._configProxy.IsAvailable)
            {
                this._configProxy.GetDcStatistics();
            }
        }

        #endregion Command handlers


        #region Privates
        public bool IsExpandedDiagnostics
        {
            get
            {
                return _isExpandedDiagnostics;
            }

            set
            {
                if (_isExpandedDiagnostics == value)
                {
                    return;
                }

                _isExpandedDiagnostics = value;

                // Expanding fetches the statistics at once and then enables the periodic poll;
                // collapsing only stops the poll. The timer is created in OnNavigatedTo, so this
                // setter expects navigation to have happened first.
                if (_isExpandedDiagnostics == true)
                {
                    this._configProxy.GetDcStatistics();
                    this.timerGetDcStatistics.Enabled = true;
                }
                else
                {
                    this.timerGetDcStatistics.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Only stores the value and raises no notification. It starts as true.
        /// </summary>
        public bool IsExpandedTroubleshooting
        {
            get
            {
                return _isExpandedTroubleshooting;
            }

            set
            {
                if (_isExpandedTroubleshooting == value)
                {
                    return;
                }

                _isExpandedTroubleshooting = value;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Set without notification; bindings pick it up when the view first binds after
            // navigation.
            this.TroubleshootingDataCardLost = new ObservableCollection<Troubleshooting>();
            this._configProxy.IsAvailbleChanged += Proxy_IsAvailbleChanged;
            this._configProxy.IsCardPlugOutChanged += this.Proxy_IsCardPlugOutChanged;

            // Chosen before the subscription below, so this first selection does not pass through
            // AdapterProfiles_CollectionChanged.
            TroubleshootAdapterProfile = AdapterProfiles.FirstOrDefault();
            ((INotifyCollectionChanged)this._configProxy.TroubleshootData.AdapterProfiles).CollectionChanged += this.AdapterProfiles_CollectionChanged;

            SelectAdapter = AdapterListData.FirstOrDefault();
            this._configProxy.TroubleshootData.AdapterListData.CollectionChanged += this.AdapterList_CollectionChanged;

            // Each change to the shared list raises TroubleshootingData, which makes the view take
            // a new copy.
            this._configProxy.TroubleshootData.TroubleshootingData.CollectionChanged += this.troubleshootingDataList_CollectionChanged;

            this.RaisePropertyChanged("IsAvailble");
            this.RaisePropertyChanged("IsCardIn");
            createTimer();
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Clears the current instance, which raises a collection change on it, instead of
            // replacing it.
            this.TroubleshootingDataCardLost.Clear();
            if (this.timerGetDcStatistics != null)
            {
                // Disables the timer before disposing it, so no further polls are started.
                this.timerGetDcStatistics.Enabled = false;
                this.timerGetDcStatistics.Dispose();
            }
            this._configProxy.IsAvailbleChanged -= Proxy_IsAvailbleChanged;
            this._configProxy.IsCardPlugOutChanged -= Proxy_IsCardPlugOutChanged;
            ((INotifyCollectionChanged)this._configProxy.TroubleshootData.AdapterProfiles).CollectionChanged -= this.AdapterProfiles_CollectionChanged;
            this._configProxy.TroubleshootData.AdapterListData.CollectionChanged -= this.AdapterList_CollectionChanged;
            this._configProxy.TroubleshootData.TroubleshootingData.CollectionChanged -= this.troubleshootingDataList_CollectionChanged;
        }
        #region Private Handlers

        private void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("IsAvailble");
        }


        private void Proxy_IsCardPlugOutChanged(object sender, EventArgs e)
        {
            // When the card is removed, this starts a fresh card-lost list and calls ZeroSelf on
            // the shared troubleshooting data. It then refreshes the availability and card
            // bindings.
            this.TroubleshootingDataCardLost = new ObservableCollection<Troubleshooting>();
            this._configProxy.TroubleshootData.ZeroSelf();
            this.RaisePropertyChanged("IsAvailble");
            this.RaisePropertyChanged("IsCardIn");
            this.RaisePropertyChanged("TroubleshootingDataCardLost");
        }

        #endregion
        #endregion

        #region Privates

        private IWirelessConfigurationProxy _configProxy;

        /// <summary>
        /// The interval passed to TimerTool.CreateTimter for the DC statistics poll.
        /// </summary>
        public const int timespan = 5000;

        private SynchronizationContext SynchronizationContext;

        private DelegateCommand<object> _startTroubleShootCommand;

        private DelegateCommand<object> _stopTroubleShootCommand;

        private DelegateCommand<object> _startTroubleShootCardLostCommand;

        private DelegateCommand<object> _saveToFileCommand;

        private DelegateCommand<object> _saveToFileCardLostCommand;

        private string _selectAdapter;

        private AdapterProfile _troubleshootAdapterProfile;

        private TroubleshootMode _troubleshootMode;

        /// <summary>
        /// Written only on a Reset of AdapterProfiles and read on later Add events.
        /// </summary>
        private AdapterProfile _recordTroubleshootAdapterProfile = null;

        private Timer timerGetDcStatistics;

        private bool _isExpandedDiagnostics = false;

        private bool _isExpandedTroubleshooting = true;

        #endregion privates
    }
}
