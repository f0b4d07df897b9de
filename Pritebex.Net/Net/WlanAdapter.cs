/*
 * Exposes one wireless adapter's state and radio states by querying the shared client on every
 * read. Client notifications for that adapter become property change notifications. The client
 * subscription exists only while PropertyChanged has at least one handler: the first add
 * subscribes, removing the last handler unsubscribes, and Dispose clears both together.
 * Notifications for other interfaces are ignored.
 */
namespace Pritebex.Net
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// Wraps one adapter of a WlanClient and raises PropertyChanged for state changes on connect
    /// and disconnect and for radio state changes, posted to the context captured at construction.
    /// </summary>
    internal class WlanAdapter : IWlanAdapter, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Taken from the creating thread; every PropertyChanged is posted here rather than raised
        /// on the thread that delivered the notification.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;
        private readonly WlanClient _client;
        
        private PropertyChangedEventHandler _propertyChangedEventHandler;
        private WlanNotificationEventHandler _wlanNotificationEventHandler;

        internal WlanAdapter(WlanClient client, Guid interfaceId, string description)
        {
            if (client == null)
                throw new ArgumentNullException("client");

            Id = interfaceId;
            Description = description;
            _client = client;
            _synchronizationContext = SynchronizationContext.Current;
        }

        public Guid Id
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Queries on every read. A WlanException is traced and reported as NotReady, so callers
        /// never see it; other exceptions pass through.
        /// </summary>
        public WlanAdapterState State
        {
            get
            {
                try
                {
                    return _client.QueryAdapterState(Id);
                }
                catch (WlanException ex)
                {
                    Tracing.Error("Failed to query the adapter state: {0}", ex);
                }

                return WlanAdapterState.NotReady;
            }
        }

        /// <summary>
        /// Null means the query failed, not that there are no radios.
        /// </summary>
        public WlanPhyRadioState[] RadioStates
        {
            get
            {
                try
                {
                    return _client.QueryAdapterRadioStates(Id);
                }
                catch (WlanException ex)
                {
                    Tracing.Error("Failed to query the adapter radio states: {0}", ex);
                }

                return null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Subscribing does nothing after the first add, so several handlers share one client
            // subscription.
            add
            {
                _propertyChangedEventHandler += value;
                SubscribeWlanClientNotification();
            }
            remove
            {
                _propertyChangedEventHandler -= value;

                if (_propertyChangedEventHandler is null)
                {
                    UnsubscribeWlanClientNotification();
                }
            }
        }

        /// <summary>
        /// Returns true only when this call created the subscription; the stored handler guards
        /// against subscribing twice.
        /// </summary>
        private bool SubscribeWlanClientNotification()
        {
            if (_wlanNotificationEventHandler is null)
            {
                _wlanNotificationEventHandler = this.OnWlanClientNotification;
                _client.Notification += _wlanNotificationEventHandler;
                return true;
            }

            return false;
        }

        private bool UnsubscribeWlanClientNotification()
        {
            if (!(_wlanNotificationEventHandler is null))
            {
                _client.Notification -= _wlanNotificationEventHandler;
                _wlanNotificationEventHandler = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The handler list is read when the posted callback runs, so a handler removed in between
        /// is not called.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            _synchronizationContext.Post((name) =>
            {
                PropertyChangedEventHandler handler = _propertyChangedEventHandler;
                handler?.Invoke(this, new PropertyChangedEventArgs((string)name));
            },
            propertyName);
        }

        /// <summary>
        /// Only ACM connection-complete and disconnected map to State, and only MSM
        /// radio-state-change maps to RadioStates; all other codes are ignored.
        /// </summary>
        private void OnWlanClientNotification(object sender, WlanNotificationEventArgs e)
        {
            if (e.InterfaceId != this.Id)
                return;

            switch (e.Source)
            {
                case WlanNotificationSource.Acm:
                    switch (e.Code)
                    {
                        case WlanNotificationCode.AcmConnectionComplete:
                        case WlanNotificationCode.AcmDisconnected:
                            RaisePropertyChanged("State");
                            break;
                    }
                    break;
                case WlanNotificationSource.Msm:
                    switch (e.Code)
                    {
                        case WlanNotificationCode.MsmRadioStateChange:
                            RaisePropertyChanged("RadioStates");
                            break;
                    }
                    break;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(_propertyChangedEventHandler is null))
                {
                    _propertyChangedEventHandler = null;
                    UnsubscribeWlanClientNotification();
                }
            }
        }

        #endregion
    }
}
