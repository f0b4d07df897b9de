/*
 * Presents the shared wireless synopsis in a view. It forwards availability, synopsis data and the
 * disable-WLAN flag to the synopsis operation manager and its proxy. Change notification only
 * works between OnNavigatedTo and OnNavigatedFrom. During that time, the proxy's IsAvailbleChanged
 * event and SynopsisInfo's PropertyChanged event are mapped onto this model's IsAvailable and
 * IsDisableWlan notifications, and the radio commands are copied in. The two navigation methods
 * must be paired: calling OnNavigatedTo twice without OnNavigatedFrom attaches each handler twice,
 * and then each change is raised twice.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    public class WCSynopsisViewModel : ObservableObject, INavigationAware
    {
        private readonly ISynopsisProxy _iSynopsisProxy;
        private readonly ISynopsisOperationMgr _iSynopsisOperationMgr;
        private readonly SynchronizationContext SynchronizationContext;
        public WCSynopsisViewModel()
        {
            Logging.Info("WCSynopsisViewModel()");
            // Captures the context of the thread that builds the model, which is normally the UI
            // thread when a view creates it.
            SynchronizationContext = SynchronizationContext.Current;
            _iSynopsisOperationMgr = ServiceLocator.GetInstance<ISynopsisOperationMgr>();
            // The proxy is taken from the same manager that IsDisableWlan writes to, so both sides
            // share one source.
            _iSynopsisProxy = _iSynopsisOperationMgr.Proxy;
        }
        public bool IsAvailable
        {
            get
            {
                return _iSynopsisProxy.IsAvailable;
            }
        }

        #region Command Properties
        private DelegateCommand<object> _radioOnCommand;
        /// <summary>
        /// Get RadioOnCommand
        /// </summary>
        public DelegateCommand<object> RadioOnCommand
        {
            get
            {
                return _radioOnCommand;
            }

            set
            {
                if (_radioOnCommand != value)
                {
                    _radioOnCommand = value;
                    RaisePropertyChanged("RadioOnCommand");
                }
            }
        }

        private DelegateCommand<object> _radioOffCommand;
        /// <summary>
        /// Get RadioOffCommand
        /// </summary>
        public DelegateCommand<object> RadioOffCommand
        {
            get
            {
                return _radioOffCommand;
            }

            set
            {
                if (_radioOffCommand != value)
                {
                    _radioOffCommand = value;
                    RaisePropertyChanged("RadioOffCommand");
                }
            }
        }
        #endregion command Properties

        public Synopsis SynopsisData
        {
            get
            {
                return this._iSynopsisProxy.SynopsisInfo;
            }
        }

        /// <summary>
        /// The getter reads the manager, not the proxy. The setter raises nothing itself; the view
        /// hears of a change only when SynopsisInfo raises PropertyChanged for "IsDisableWlan".
        /// </summary>
        public bool IsDisableWlan
        {
            get
            {
                return this._iSynopsisOperationMgr.IsDisableWlan;
            }
            set
            {
                this._iSynopsisOperationMgr.IsDisableWlan = value;
            }
        }
       
        #region Implementations of INavigationAware

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this._iSynopsisProxy.IsAvailbleChanged += this.Proxy_IsAvailbleChanged;
            this._iSynopsisProxy.SynopsisInfo.PropertyChanged += this.SynopsisInfo_PropertyChanged;
            this.RadioOnCommand = this._iSynopsisProxy.SynopsisInfo.RadioOnCommand;
            this.RadioOffCommand = this._iSynopsisProxy.SynopsisInfo.RadioOffCommand;
            // Raised at once so a view that binds before navigation picks up the current
            // availability.
            this.RaisePropertyChanged("IsAvailable");
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.RadioOnCommand = null;
            this.RadioOffCommand = null;
            this._iSynopsisProxy.IsAvailbleChanged -= this.Proxy_IsAvailbleChanged;
            this._iSynopsisProxy.SynopsisInfo.PropertyChanged -= this.SynopsisInfo_PropertyChanged;
        }

        #endregion

        #region Private Handlers

        private void SynopsisInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this one property name is passed on; other SynopsisInfo changes are ignored
            // here.
            if (e.PropertyName == "IsDisableWlan")
            {
                this.RaisePropertyChanged("IsDisableWlan");
            }
        }

        private void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("IsAvailable");
        }

        #endregion
    }
}
