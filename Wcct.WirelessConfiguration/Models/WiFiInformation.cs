/*
 * Holds bindable details of the wireless setup: location, channel, chipset, the adapter's MAC
 * address and board, and version-date strings for the application, a driver file and a supplicant
 * program. Board and MacAddr are read through the current AdapterInfo, so GetData and ClearData
 * replace that object and then call RaiseMacBoard to announce both. Each version property rebuilds
 * its file path and reads it on every get. Under WOW64 that read is wrapped in a disable and a
 * revert of file-system redirection. WifiInfo is a separate plain carrier without notifications.
 */
using System.ComponentModel;
using System;
using System.Diagnostics;
using System.Reflection;
using Wcct.WirelessConfiguration.Services;
namespace Wcct.WirelessConfiguration.Models
{
    public class WiFiInformation : INotifyPropertyChanged
    {
        private string _location;
        private string _channel;
        private string _chipset;
        private AdapterInfo _adapter;

        /// <summary>
        /// Resets Channel and Location through their setters but leaves Chipset as it is; the new
        /// AdapterInfo has null MacAddr and Board.
        /// </summary>
        public void ClearData()
        {
            Channel = string.Empty;
            Location = string.Empty;
            _adapter = new AdapterInfo();
            RaiseMacBoard();
        }

        /// <summary>
        /// Replaces the adapter with whatever WirelessTool.GetAdapterInfoNet returns; Board and
        /// MacAddr have no setters, so these manual notifications are the only way bindings learn
        /// of the change.
        /// </summary>
        public void GetData()
        {
            _adapter = WirelessTool.GetAdapterInfoNet();
            RaiseMacBoard();
        }
        public void RaiseMacBoard()
        { 
            RaiseChanged("MacAddr");
            RaiseChanged("Board");
        }

        public string SoftwareVersion
        {
            get
            {
                string version = "";
                // The main module's file is the running executable, so this reports the
                // application's own version date.
                string filename = Process.GetCurrentProcess().MainModule.FileName;
                if (Pritebex.Toolkit.Wow.IsCurrentProcessWow64)
                {
                    // wow64Value receives the state from the disable call and is handed back to
                    // the revert call, so redirection is restored after the read.
                    IntPtr wow64Value = new IntPtr();
                    FileSystemUtility.Wow64DisableWow64FsRedirection(ref wow64Value);
                    version = FileSystemUtility.GetVersionDate(filename);
                    FileSystemUtility.Wow64RevertWow64FsRedirection(wow64Value);
                }
                else
                {
                    version = FileSystemUtility.GetVersionDate(filename);
                }                
                return version;
            }
        }
        /// <summary>
        /// Compares version numbers: "6.2.9200" and "10.0" come after 6.2 so they pass, and
        /// "6.1.7601" does not.
        /// </summary>
        public static bool iswin8()
        {
             return Environment.OSVersion.Version > new Version(6, 2);
        }
        public string DriverVersion
        {
            get
            {
                string version = "";
                // Path choice, with the 64-bit check overriding the first one: 32-bit gives
                // athr.sys, or athw8.sys when iswin8 is true; 64-bit gives athrx.sys, or
                // athw8x.sys when iswin8 is true. For example, on 64-bit with iswin8 true the path
                // goes athr.sys, athw8.sys, athrx.sys, then athw8x.sys.
                string filename = Environment.SystemDirectory + "\\drivers\\athr.sys";
                if (iswin8())
                {
                    filename = Environment.SystemDirectory + "\\drivers\\athw8.sys";
                }
                if (Pritebex.Toolkit.Wow.Is64BitOperatingSystem)
                {
                    filename = Environment.SystemDirectory + "\\drivers\\athrx.sys";
                    if (iswin8())
                    {
                        filename = Environment.SystemDirectory + "\\drivers\\athw8x.sys";
                    } 
                }
                // A 32-bit process on 64-bit Windows has System32 paths redirected, so redirection
                // is turned off for the read to reach the driver file in the real system
                // directory.
                if (Pritebex.Toolkit.Wow.IsCurrentProcessWow64)
                {
                    IntPtr wow64Value = new IntPtr();
                    FileSystemUtility.Wow64DisableWow64FsRedirection(ref wow64Value);
                    version = FileSystemUtility.GetVersionDate(filename);
                    FileSystemUtility.Wow64RevertWow64FsRedirection(wow64Value);
                }
                else
                {
                    version = FileSystemUtility.GetVersionDate(filename);
                }
                return version;
            }
        }

        public string SupplicantVersion
        {
            get
            {
                // Builds the path beside the executing assembly by cutting the text after the last
                // backslash and appending the DirectConnect subpath; a Location without any
                // backslash makes Substring throw.
                string filename = Assembly.GetExecutingAssembly().Location;
                filename = filename.Substring(0, filename.LastIndexOf('\\'));
                filename += "\\DirectConnect\\DCWpaSupplicant.exe";

                string version = "";
                if (Pritebex.Toolkit.Wow.IsCurrentProcessWow64)
                {
                    IntPtr wow64Value = new IntPtr();
                    FileSystemUtility.Wow64DisableWow64FsRedirection(ref wow64Value);
                    version = FileSystemUtility.GetVersionDate(filename);
                    FileSystemUtility.Wow64RevertWow64FsRedirection(wow64Value);
                }
                else
                {
                    version = FileSystemUtility.GetVersionDate(filename);
                }
                return version;
            }
        }
        public WiFiInformation()
        {
            // Starting with an empty AdapterInfo keeps Board and MacAddr from dereferencing null
            // before GetData runs.
            _adapter = new AdapterInfo();
        }

        public AdapterInfo Adapter
        {
            get { return _adapter; }
        }
        public string Board
        {
            get
            {
                return Adapter.Board;
            }
        }
        public string MacAddr
        {
            get
            {
                return Adapter.MacAddr;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaiseChanged("Location");
                }
            }
        }

        public string Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                if (_channel != value)
                {
                    _channel = value;
                    RaiseChanged("Channel");
                }
            }
        }

        public string Chipset
        {
            get
            {
                return _chipset;
            }
            set
            {
                if (_chipset != value)
                {
                    _chipset = value;
                    RaiseChanged("Chipset");
                }
            }
        }

        private void RaiseChanged(string prop)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }

    /// <summary>
    /// Plain carrier of three strings with no change notification; its Loacation property is
    /// independent of WiFiInformation.Location.
    /// </summary>
    public class WifiInfo
    {
        public string Chipset
        {
            get;
            set;
        }

        public string Loacation
        {
            get;
            set;
        }

        public string Channel
        {
            get;
            set;
        }
    }
}
