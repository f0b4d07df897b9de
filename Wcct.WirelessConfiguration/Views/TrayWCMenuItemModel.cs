/*
 * Backs a tray menu item that shows the shared synopsis and exposes radio on and radio off
 * commands. The synopsis proxy is fetched once from the service locator in the constructor. The
 * commands are not built here: OnNavigatedTo copies them from the proxy's SynopsisInfo, and
 * OnNavigatedFrom sets them back to null.
 */
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    public class TrayWCMenuItemModel : ObservableObject, INavigationAware
    {
        public TrayWCMenuItemModel()
        {
            // Fetches the proxy once; if the operation manager later hands out a different proxy,
            // this instance keeps the old one.
            this._iSynopsisProxy = ServiceLocator.GetInstance<ISynopsisOperationMgr>().Proxy;
        }
        #region Privates
        private readonly ISynopsisProxy _iSynopsisProxy;
        #endregion Privates

        #region Public Properties
        /// <summary>
        /// Returns the proxy's live object on every read but raises no change notification of its
        /// own.
        /// </summary>
        public Synopsis SynopsisData
        {
            get
            {
                return this._iSynopsisProxy.SynopsisInfo;
            }
        }

        #endregion Public Properties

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
                // Reference comparison, so assigning the same command again raises nothing.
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
        #region Implementations of INavigationAware

        /// <summary>
        /// Takes a snapshot of the commands. If SynopsisInfo replaces them later, this model won't
        /// see it until the next OnNavigatedTo.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.RadioOnCommand = _iSynopsisProxy.SynopsisInfo.RadioOnCommand;
            this.RadioOffCommand = _iSynopsisProxy.SynopsisInfo.RadioOffCommand;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Setting the commands to null raises PropertyChanged, so bound controls drop their
            // commands while the view is inactive.
            this.RadioOnCommand = null;
            this.RadioOffCommand = null;
        }

        #endregion
    }
}
