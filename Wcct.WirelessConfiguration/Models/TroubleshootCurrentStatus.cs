/*
 * Models the current status shown while troubleshooting, plus a small signal holder and a radio
 * status enum. CurrentStatus derives from ObservableObject, but only AuthType, MacAddress and
 * NetworkName raise change notifications; every other property is a plain auto-property that
 * raises nothing when it changes. SignalPry and SignalDesPry keep no state of their own and pass
 * through to the shared Signal object. The displayed radio text is worked out from RadioStatus
 * together with the public _clearRadioStatusOnOff flag, which both constructors set to true.
 */
using System;
using System.Windows;
using Pritebex.Toolkit;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Models
{
    public partial class Troubleshoot
    {
        public class SignalStrength
        {
            public int Signal;

            public string SignalDes;
        }

        public class CurrentStatus : ObservableObject
        {

            public CurrentStatus()
            {
                _clearRadioStatusOnOff = true;
            }
            /// <summary>
            /// Unlike the parameterless constructor, starts IpV6Address and LocalMacAddress as
            /// empty strings rather than null.
            /// </summary>
            public CurrentStatus(bool clearIPV6)
            {
                IpV6Address = String.Empty;
                _clearRadioStatusOnOff = true;
                LocalMacAddress = String.Empty;
            }


            public string ProfileName { get; set; }

            public string LinkStatus { get; set; }

            public string NetworkType { get; set; }

            public string WiresslessMode { get; set; }

            public string CurrentChannel { get; set; }

            public string DataEncry { get; set; }

            public string ServerBase { get; set; }

            public string IpAddress { get; set; }

            public string IpV6Address { get; set; }

            /// <summary>
            /// Reads and writes the Signal field's object, so replacing Signal switches what this
            /// returns, and a null Signal makes both accessors throw NullReferenceException.
            /// </summary>
            public int SignalPry
            {
                get
                {

                    return Signal.Signal;
                }
                set
                {
                    Signal.Signal = value;
                }
            }

            public string SignalDesPry
            {
                get
                {
                    return Signal.SignalDes;
                }
                set
                {
                    Signal.SignalDes = value;
                }
            }

            public string RadioStatus { get; set; }

            private string _authType = string.Empty;
            /// <summary>
            /// Raises a notification only when the string value actually differs, so assigning the
            /// same text twice notifies once; MacAddress and NetworkName follow the same pattern.
            /// </summary>
            public string AuthType
            {
                get
                {
                    return _authType;
                }
                set
                {
                    if (_authType != value)
                    {
                        _authType = value;
                        RaisePropertyChanged("AuthType");
                    }
                }
            }

            private string _macAddress = string.Empty;
            public string MacAddress
            {
                get
                {
                    return _macAddress;
                }
                set
                {
                    if (_macAddress != value)
                    {
                        _macAddress = value;
                        RaisePropertyChanged("MacAddress");
                    }
                }
            }

            private string _networkName = string.Empty;
            public string NetworkName
            {
                get
                {
                    return _networkName;
                }
                set
                {
                    if (_networkName != value)
                    {
                        _networkName = value;
                        RaisePropertyChanged("NetworkName");
                    }
                }
            }

            public Troubleshoot.SignalStrength Signal = new Troubleshoot.SignalStrength();

            public string LocalMacAddress { get; set; }

            /// <summary>
            /// While true, RadioStatusOnOff returns an empty string whatever RadioStatus holds, so
            /// something outside must set it false before any radio text appears.
            /// </summary>
            public bool _clearRadioStatusOnOff;

            /// <summary>
            /// Checks only that RadioStatus has non-whitespace text, not what it says: "On" and " x
            /// " both give true, while null, "" and "   " give false.
            /// </summary>
            public bool IsRadioStatusOff
            {
                get
                {
                    if (this.RadioStatus != null && this.RadioStatus.Trim() != "")
                        return true;
                    else
                        return false;
                }
            }

            /// <summary>
            /// Every read writes a log line. With the flag set it returns ""; otherwise it returns
            /// RadioStatus untrimmed if it has non-whitespace text, else the localized
            /// WCTroubleCurrentRadioStatusRadioOn string, e.g. flag false and RadioStatus null
            /// gives the localized text.
            /// </summary>
            public string RadioStatusOnOff
            {
                get
                {
                    if (_clearRadioStatusOnOff)
                    {
                        Logging.Info("get RadioStatusOnOff 1=null");
                        return "";
                    }
                    else
                    {
                        if (this.RadioStatus != null && this.RadioStatus.Trim() != "")
                        {
                            Logging.Info("get RadioStatusOnOff 2=" + this.RadioStatus);
                            return this.RadioStatus;
                        }
                        else
                        {
                            var result = ResourceManager.GetLocalization<string>("WirelessConfiguration/WCTroubleCurrentRadioStatusRadioOn");
                            Logging.Info("get RadioStatusOnOff 3=" + result);
                            return result;
                        }

                    }

                }
            }


        }

        /// <summary>
        /// Implicit values: RadioOn 0, RadioOff 1, Unkown 2.
        /// </summary>
        public enum RadioStatusType
        {
            RadioOn,
            RadioOff,
            Unkown
        }   
    }   
}
