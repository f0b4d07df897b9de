/*
 * Holds one network adapter's display state as strings. Setting Name, ConnectionStatus,
 * SignalStrength, Mode or RadioState to a different value raises PropertyChanged, so bound views
 * update in place. Guid is a plain auto-property that raises nothing. The proxy uses Guid as the
 * key when it matches rows for add, update and remove events. Instances come from JSON parsing in
 * NetworkMgrProxy. The class is partial, so the nested RadioStatus command payload is declared
 * alongside it.
 */
using System;
using System.ComponentModel;

namespace Wcct.NetworkManagement
{
    public partial class Adapter : INotifyPropertyChanged
    {
        private string _name;
        private string _connectionStatus;
        private string _signalStrength;
        private string _mode;
        private string _radioState;


        public string Name
        {
            get { return _name; }
            set
            {
                // String != is an ordinal value comparison, so assigning identical text, or null
                // over null, raises no notification.
                if (_name != value)
                {
                    _name = value;
                    RaiseChanged("Name");
                }
            }
        }

        /// <summary>
        /// Changing Guid raises no PropertyChanged, so a binding to it keeps showing the old value.
        /// </summary>
        public string Guid { get; set; }

        public string ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                if (_connectionStatus != value)
                {
                    _connectionStatus = value;
                    RaiseChanged("ConnectionStatus");

                }

            }
        }

        public string SignalStrength
        {
            get { return _signalStrength; }
            set
            {
                if (_signalStrength != value)
                {
                    _signalStrength = value;
                    RaiseChanged("SignalStrength");

                }

            }
        }

        public string Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaiseChanged("Mode");

                }
            }
        }
        public string RadioState
        {
            get { return _radioState; }
            set
            {
                if (_radioState != value)
                {
                    _radioState = value;
                    RaiseChanged("RadioState");

                }

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the call does nothing. Any caller may raise a change for any
        /// property name.
        /// </summary>
        public void RaiseChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }







    }
}
