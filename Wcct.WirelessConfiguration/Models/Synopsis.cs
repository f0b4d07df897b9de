/*
 * Holds the wireless adapter's displayed state for UI binding, chiefly in Synopsis, an observable
 * model. Its setters store a value and raise change notification only when the value actually
 * differs. Read-only flags such as IsRadioOn, IsCanRadioAction, IsRadioBtnEnable,
 * IsDisableWlanEnabled and the Rssi bar flags are computed on every read, so the setters of their
 * inputs raise those names by hand. Those setters also re-query the externally assigned radio
 * commands through RaiseBtn. Setting IsRadioOn stores nothing and instead fires
 * SetRadioStateAction. ConnectStatus, RadioStatus and WifiNetwork are plain holders without change
 * notification.
 */
namespace Wcct.WirelessConfiguration.Models
{
    using System;
    using Pritebex.Toolkit;
    using Infrastructure;
    using Services;

    /// <summary>
    /// Observable model bound to the UI; several derived flags are raised by hand whenever the
    /// values they depend on change.
    /// </summary>
    public class Synopsis : ObservableObject
    {
        string _adapterName;
        public bool HasUpdateStatus;
        /// <summary>
        /// Starts at Unknown, and the starting values of the four button flags below (IsConnect and
        /// IsUnkownConnect true, the other two false) equal what the setter's default branch
        /// assigns, so state and flags agree before the first set.
        /// </summary>
        ConnectionState _connectionState = ConnectionState.Unknown;
        bool _isDisconnect;
        bool _isConnect = true;
        bool _isDisOrConnecting;
        bool _isUnkownConnect = true;
        string _hardOrSoftStatus;
        /// <summary>
        /// Because these two fields are public, writing them directly changes the value without
        /// raising IPAddress or IPV6Address.
        /// </summary>
        public string _iPAddress;
        public string _iPV6Address;
        string _sSID;
        string _currentStatus = "";
        /// <summary>
        /// Starts true, so this condition of IsCanRadioAction holds until something sets
        /// canRadioOnOffBtn to false.
        /// </summary>
        bool _canRadioOnOffBtn = true;
        /// <summary>
        /// Starts as true, so until the first LAN query the automation treats the LAN as active.
        /// </summary>
        bool _isLanActive = true;
        /// <summary>
        /// Starts true, but IsDisableWlanEnabled also requires HasPermissionForRadio, which starts
        /// false, so the checkbox reads disabled until permission is granted.
        /// </summary>
        bool _isDisableWlanEnabled = true;
        /// <summary>
        /// Resets the displayed connection details to empty and Unknown; it also disables the
        /// disable-Wi-Fi checkbox.
        /// </summary>
        public void ZeroSelf()
        {
           // Only connection details are cleared here; HardwareStatus, SoftwareStatus,
           // IsDisableWlan, IsLanActive, IsBackAppOn and HasPermissionForRadio keep their values.
           AdapterName = string.Empty;
           CurrentStatus = string.Empty;
           IPAddress = string.Empty;
           IPV6Address = string.Empty;
           // Setting 0 turns off every bar, since Rssi_1 to Rssi_5 all need a value of 1 or more.
           Rssi = 0;
           SSID = string.Empty;
           HardOrSoftStatus = String.Empty;
           // This goes through the ConnectionState setter, so a change to Unknown also resets the
           // button flags via its default branch; if the state is already Unknown, only the log
           // line is written.
           this.ConnectionState = ConnectionState.Unknown;
            // Clears only the stored flag, so IsDisableWlanEnabled stays false from now on even
            // while HasPermissionForRadio is true, until this flag is set true again.
            IsDisableWlanEnabled = false;
        }
        public string AdapterName
        {
            get { return _adapterName; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing; the
                // other notifying setters follow the same compare-then-raise pattern.
                if (_adapterName != value)
                {
                    _adapterName = value;
                    base.RaisePropertyChanged("AdapterName");
                }
            }
        }

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                // The log is written before the equality check, so every assignment is logged,
                // including ones that change nothing.
                Logging.Info("awic Wcct.WirelessConfiguration receive ConnectionState="+value.ToString());
                if (_connectionState != value)
                {
                    // The field is stored before the switch runs, so handlers of the flag
                    // notifications already read the new ConnectionState.
                    _connectionState = value;

                    #region 控制是否显示Connect的按钮，是否可用
                    // Turns the connection state into button flags; any value not listed, Unknown
                    // included, falls to default, which shows the unknown state.
                    switch (_connectionState)
                    {
                        // Connected keeps IsConnect true and turns IsDisconnect and
                        // IsUnkownConnect off.
                        case Models.ConnectionState.Connected:
                            this.IsDisOrConnecting = false;
                            this.IsConnect = true;
                            this.IsDisconnect = false;
                            this.IsUnkownConnect = false;
                            break;
                        // Disconnected, RadioOn and RadioOff share one branch in which IsConnect
                        // and IsDisconnect are both true and the other two flags are false.
                        case Models.ConnectionState.Disconnected:
                        case Models.ConnectionState.RadioOn:
                        case Models.ConnectionState.RadioOff:
                            this.IsDisOrConnecting = false;
                            this.IsConnect = true;
                            this.IsDisconnect = true;
                            this.IsUnkownConnect = false;
                            break;
                        // While a transition is in progress, or in Display, both IsConnect and
                        // IsDisconnect go false and only IsDisOrConnecting is true.
                        case Models.ConnectionState.Disconnecting:
                        case Models.ConnectionState.Connecting:
                        case Models.ConnectionState.Display:
                            this.IsDisOrConnecting = true;
                            this.IsConnect = false;
                            this.IsDisconnect = false;
                            this.IsUnkownConnect = false;
                            break;
                        default:

                            this.IsDisOrConnecting = false;
                            this.IsConnect = true;
                            this.IsDisconnect = false;
                            this.IsUnkownConnect = true;
                            break;

                    }
                    #endregion
                    // Raised after the four flags, so a listener of ConnectionState finds them
                    // already matching the new state.
                    base.RaisePropertyChanged("ConnectionState");
                }
            }
        }

        /// <summary>
        /// These four flag setters are public, so they can be set apart from ConnectionState; the
        /// next actual change of ConnectionState overwrites all four.
        /// </summary>
        public bool IsConnect
        {
            get { return _isConnect; }
            set
            {
                if (_isConnect != value)
                {
                    _isConnect = value;

                    base.RaisePropertyChanged("IsConnect");
                }
            }
        }

        public bool IsDisconnect
        {
            get { return _isDisconnect; }
            set
            {
                if (_isDisconnect != value)
                {
                    _isDisconnect = value;

                    base.RaisePropertyChanged("IsDisconnect");
                }
            }
        }

        public bool IsDisOrConnecting
        {
            get { return _isDisOrConnecting; }
            set
            {
                if (_isDisOrConnecting != value)
                {
                    _isDisOrConnecting = value;

                    base.RaisePropertyChanged("IsDisOrConnecting");
                }
            }
        }



        public bool IsUnkownConnect
        {
            get { return _isUnkownConnect; }
            set
            {
                if (_isUnkownConnect != value)
                {
                    _isUnkownConnect = value;

                    base.RaisePropertyChanged("IsUnkownConnect");
                }
            }
        }
        public string HardOrSoftStatus
        {
            get { return _hardOrSoftStatus; }
            set
            {
                if (_hardOrSoftStatus != value)
                {
                    _hardOrSoftStatus = value;

                    base.RaisePropertyChanged("HardOrSoftStatus");
                }
            }
        }

        /// <summary>
        /// Fetched from FileSystemUtility on every read, and never raised, so the model itself
        /// never announces a change of this value.
        /// </summary>
        public string ComputerName
        {
            get { return FileSystemUtility.GetComputerName(FileSystemUtility.ComputerNameType.ComputerNameDnsHostname); }
        }

        public string IPAddress
        {
            get { return this._iPAddress; }
            set
            {
                if (this._iPAddress != value)
                {
                    this._iPAddress = value;
                    base.RaisePropertyChanged("IPAddress");
                }
            }
        }

        public string IPV6Address
        {
            get { return this._iPV6Address; }
            set
            {
                if (this._iPV6Address != value)
                {
                    this._iPV6Address = value;
                    base.RaisePropertyChanged("IPV6Address");
                }
            }
        }

        public string SSID
        {
            get { return _sSID; }
            set
            {
                if (_sSID != value)
                {
                    _sSID = value;
                    base.RaisePropertyChanged("SSID");
                }
            }
        }

        public string CurrentStatus
        {
            get { return _currentStatus; }
            set
            {
                Logging.Info("awic Wcct.WirelessConfiguration receive CurrentStatus=" + value);
                if (_currentStatus != value)
                {
                    _currentStatus = value;
                    base.RaisePropertyChanged("CurrentStatus");
                }
            }
        }

        /// <summary>
        /// Starts false, so IsRadioOn and IsCanRadioAction both read false until the helper is
        /// reported as running.
        /// </summary>
        bool _isBackAppOn;

        public bool IsBackAppOn
        {
            get { return _isBackAppOn; }
            set
            {
                if (_isBackAppOn != value)
                {
                    _isBackAppOn = value;
                    base.RaisePropertyChanged("IsBackAppOn");
                    // IsRadioOn and command availability both depend on IsBackAppOn, so they are
                    // raised as well.
                    base.RaisePropertyChanged("IsRadioOn");
                    this.RaiseBtn();
               }
            }
        }

        /// <summary>
        /// Every read writes seven log lines; SoftwareStatus is logged but takes no part in the
        /// result.
        /// </summary>
        public bool IsCanRadioAction
        {
            get
            {
                Logging.Info("Get IsCanRadioAction,IsDisableWlan=" + this.IsDisableWlan.ToString());
                Logging.Info("Get IsCanRadioAction,IsLanActive=" + this.IsLanActive.ToString());
                Logging.Info("Get IsCanRadioAction,canRadioOnOffBtn=" + this.canRadioOnOffBtn.ToString());
 
                Logging.Info("Get IsCanRadioAction,IsRadioBtnEnable=" + this.IsRadioBtnEnable.ToString());
                Logging.Info("Get IsCanRadioAction,HardwareStatus=" + HardwareStatus.ToString());
                Logging.Info("Get IsCanRadioAction,SoftwareStatus=" + SoftwareStatus.ToString());
                Logging.Info("Get IsCanRadioAction,IsBackAppOn=" + IsBackAppOn.ToString());

                // The radio button is usable only when the automation is not holding it (option on
                // with LAN up), the control is allowed, hardware is not off, and the helper is
                // running.
                if(!(this.IsDisableWlan == true && this.IsLanActive == true)
                    && (canRadioOnOffBtn && IsRadioBtnEnable && this.IsBackAppOn))
                {
                   // Once the other checks pass, the result is just HasPermissionForRadio. For
                   // example, with IsDisableWlan true, IsLanActive false, canRadioOnOffBtn true,
                   // HardwareStatus not DC_Radio_Off, IsBackAppOn true and permission true, the
                   // result is true. Setting IsLanActive to true then makes it false.
                   return this.HasPermissionForRadio;
                }
                return false;
            }
        }

        /// <summary>
        /// Starts false, so IsCanRadioAction and IsDisableWlanEnabled both read false until
        /// permission is set.
        /// </summary>
        private bool _hasPermissionForRadio = false;

        /// <summary>
        /// Has no equality check, so every set re-raises both derived properties even if the value
        /// is unchanged.
        /// </summary>
        public bool HasPermissionForRadio
        {
            get { return this._hasPermissionForRadio; }
            set
            {
                _hasPermissionForRadio = value;
                base.RaisePropertyChanged("IsCanRadioAction");
                base.RaisePropertyChanged("IsDisableWlanEnabled");
            }
        }

        /// <summary>
        /// Raised by the IsRadioOn setter with the requested bool, boxed, as the sender and
        /// EventArgs.Empty as the arguments, so handlers must read the request from sender.
        /// </summary>
        public event EventHandler SetRadioStateAction;

        /// <summary>
        /// Reports on only when the helper runs and both hardware and software report DC_Radio_On;
        /// any other combination reads as off.
        /// </summary>
        public bool IsRadioOn
        {
            get
            {
                if (this.IsBackAppOn
                    && HardwareStatus == DCRadioState.DC_Radio_On
                    && SoftwareStatus == DCRadioState.DC_Radio_On
                   )
                {
                    Logging.Info("Wcct.WirelessConfiguration HardwareStatus=" + HardwareStatus.ToString());
                    Logging.Info("Wcct.WirelessConfiguration SoftwareStatus=" + SoftwareStatus.ToString());
                    Logging.Info("Wcct.WirelessConfiguration IsBackAppOn=" + IsBackAppOn.ToString());
                    Logging.Info("Wcct.WirelessConfiguration RadioOn=true");
                    return true;
                }
                else
                {
                    Logging.Info("Wcct.WirelessConfiguration HardwareStatus=" + HardwareStatus.ToString());
                    Logging.Info("Wcct.WirelessConfiguration SoftwareStatus=" + SoftwareStatus.ToString());
                    Logging.Info("Wcct.WirelessConfiguration IsBackAppOn=" + IsBackAppOn.ToString());
                    Logging.Info("Wcct.WirelessConfiguration RadioOn=false");
                    return false;
                }

            }
            // Setting this does not store anything; it only requests a change through
            // SetRadioStateAction, and the getter changes once the status values update.
            set
            {
                // Without a subscriber, setting IsRadioOn does nothing at all.
                if (this.SetRadioStateAction != null)
                {
                    this.SetRadioStateAction(value, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Each command is null-checked because both are assigned from outside and may still be
        /// unset when a setter calls this. It is called on changes to IsBackAppOn,
        /// canRadioOnOffBtn, IsDisableWlan, IsLanActive and HardwareStatus.
        /// </summary>
        void RaiseBtn()
        {
            if (this.RadioOnCommand != null)
                this.RadioOnCommand.RaiseCanExecuteChanged();

            if (this.RadioOffCommand != null)
                this.RadioOffCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand<object> RadioOnCommand { get; set; }

        /// <summary>
        /// This setter has no equality check, so every assignment re-queries the commands and
        /// raises IsCanRadioAction and IsRadioOn, even when the value is unchanged.
        /// </summary>
        public bool canRadioOnOffBtn
        {
            get { return _canRadioOnOffBtn; }

            set
            {
                _canRadioOnOffBtn = value;
                this.RaiseBtn();
                base.RaisePropertyChanged("IsCanRadioAction");
                base.RaisePropertyChanged("IsRadioOn");
            }

        }

        public DelegateCommand<object> RadioOffCommand { get; set; }
        bool _isDisableWlan;

        public bool IsDisableWlan
        {
            get { return _isDisableWlan; }
            set
            {
               
                   // Logged before the comparison, so repeated equal values are logged too.
                   Logging.Info("Wcct.WirelessConfiguration IsDisableWlan=" + value.ToString());
                if (_isDisableWlan != value)
                {
                    _isDisableWlan = value;

                    base.RaisePropertyChanged("IsDisableWlan");
                    // Turning the option on while IsLanActive is true makes IsCanRadioAction
                    // false, so both the commands and the derived flag are refreshed.
                    this.RaiseBtn();
                    base.RaisePropertyChanged("IsCanRadioAction");
                }
            }
        }

        /// <summary>
        /// A change raises only IsCanRadioAction and re-queries the commands; no notification named
        /// IsLanActive is raised.
        /// </summary>
        public bool IsLanActive
        {

            get { return _isLanActive; }
            set
            {
                if (_isLanActive != value)
                {                    
                    _isLanActive = value;
                    this.RaiseBtn();
                    base.RaisePropertyChanged("IsCanRadioAction");
                }
            }
        }

        /// <summary>
        /// Both the stored flag and radio permission are required; changing HasPermissionForRadio
        /// raises this property too.
        /// </summary>
        public bool IsDisableWlanEnabled {

            // Example: with the stored flag true and permission false, the checkbox reads false;
            // granting permission raises this property and it turns true.
            get { return _isDisableWlanEnabled && this.HasPermissionForRadio; }
            set
            {
                // Only a change of the stored flag raises here; a change in permission is
                // announced by the HasPermissionForRadio setter instead.
                if (_isDisableWlanEnabled != value)
                {
                    _isDisableWlanEnabled = value;

                    base.RaisePropertyChanged("IsDisableWlanEnabled");
                }
            }
        }

        /// <summary>
        /// Always false; bar 0 never shows, so a signal of 0 shows no bars.
        /// </summary>
        public bool Rssi_0
        {
            get { return false; }
        }

        /// <summary>
        /// Rssi_1 to Rssi_4 each match one exact value, so for any Rssi at most one of Rssi_1 to
        /// Rssi_5 is true.
        /// </summary>
        public bool Rssi_1
        {
            get { return Rssi == 1; }
        }

        public bool Rssi_2
        {
            get { return Rssi == 2; }
        }

        public bool Rssi_3
        {
            get { return Rssi == 3; }
        }

        public bool Rssi_4
        {
            get { return Rssi == 4; }
        }

        /// <summary>
        /// Any value of 5 or higher shows the top bar, e.g. 7 shows as Rssi_5; negative values show
        /// no bars.
        /// </summary>
        public bool Rssi_5
        {
            get { return Rssi >= 5; }
        }

        int _rssi;
        /// <summary>
        /// Taken as a bar count: 3 lights only Rssi_3, while 0 or any negative value lights none.
        /// Moving from 2 to 3 clears Rssi_2 and sets Rssi_3.
        /// </summary>
        public int Rssi
        {
            get { return _rssi; }

            set
            {
                // Every bar flag is raised together because the new value may clear one bar and
                // set another.
                if (_rssi != value)
                {
                    _rssi = value;

                    base.RaisePropertyChanged("Rssi_0");
                    base.RaisePropertyChanged("Rssi_1");
                    base.RaisePropertyChanged("Rssi_2");
                    base.RaisePropertyChanged("Rssi_3");
                    base.RaisePropertyChanged("Rssi_4");
                    base.RaisePropertyChanged("Rssi_5");
                }
            }
        }

        /// <summary>
        /// Starts as the enum's default value until the first assignment.
        /// </summary>
        DCRadioState _hardwareStatus;
        public DCRadioState HardwareStatus
        {
            get { return _hardwareStatus; }

            set
            {
                // Logged on every assignment, before the equality check.
                Logging.Info("Set HardwareStatus="+value.ToString());
                if (_hardwareStatus != value)
                {
                    _hardwareStatus = value;
                    base.RaisePropertyChanged("HardwareStatus");
                    // IsRadioOn depends on this value together with SoftwareStatus and
                    // IsBackAppOn, so it is re-announced whenever either status changes.
                    base.RaisePropertyChanged("IsRadioOn");
                    // IsRadioBtnEnable follows the hardware state, so the radio action and the
                    // commands' availability change with it.
                    this.RaiseBtn();
                    base.RaisePropertyChanged("IsCanRadioAction");
                }
            }
        }

        /// <summary>
        /// Feeds only IsRadioOn, not IsCanRadioAction or IsRadioBtnEnable, so its setter neither
        /// re-queries the commands nor raises IsCanRadioAction.
        /// </summary>
        DCRadioState _softwareStatus;
        public DCRadioState SoftwareStatus
        {
            get { return _softwareStatus; }

            set
            {
                Logging.Info("Set SoftwareStatus=" + value.ToString());
                if (_softwareStatus != value)
                {
                    _softwareStatus = value;
                    base.RaisePropertyChanged("SoftwareStatus");
                    base.RaisePropertyChanged("IsRadioOn");
                    
                }
            }
        }

        public bool IsRadioBtnEnable
        {
            get
            {
                // Only a hardware state of DC_Radio_Off disables the button; every other state
                // enables it.
                return ((HardwareStatus == DCRadioState.DC_Radio_Off) ? false : true);
            }
        }
    }

    /// <summary>
    /// Plain data holder with public fields and no change notification.
    /// </summary>
    public class ConnectStatus
    {
        public int ConnectType;
        public string ConnectString;
    
    }

    /// <summary>
    /// Plain holder that pairs a hardware and a software DCRadioState with a text, in the same
    /// shape as the two status properties of Synopsis; it raises no notifications.
    /// </summary>
    public class RadioStatus
    {
        public DCRadioState HardwareStatus;
        public DCRadioState SoftwareStatus;
        public string RadioText;
    }

    /// <summary>
    /// Plain property holder whose setters store values without comparison, validation or
    /// notification; SignalStrength is an unrestricted int.
    /// </summary>
    public class WifiNetwork
    {
        string _computerName;
        string _IPAddress;
        string _adapterName;
        string _apName;
        int _signalStrength;
         /// <summary>
         /// Unlike _isLanActive in Synopsis, this field starts false.
         /// </summary>
         bool _isLanActive;
        public string ComputerName
        {
            get { return this._computerName; }
            set
            {
                this._computerName = value;
            }
        }

        public string IPAddress
        {
            get { return this._IPAddress; }
            set
            {
                this._IPAddress = value;
            }
        }

        public string AdapterName
        {
            get { return this._adapterName; }
            set
            {
                this._adapterName = value;
            }
        }


        public int SignalStrength
        {
            get { return this._signalStrength; }
            set
            {
                this._signalStrength = value;

            }
        }

        public string ApName
        {
            get { return this._apName; }
            set
            {
                this._apName = value;

            }
        }

        public bool IsLanActive
        {
            get { return this._isLanActive; }
            set
            {
                this._isLanActive = value;

            }
        }
 
    }
}
