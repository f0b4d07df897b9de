/*
 * Backs the network detail view, exposing the proxy's live adapter list and its availability. On
 * construction it resolves the shared proxy and refreshes if the link is already up. While the
 * view is navigated to, it listens for availability changes and runs a 10-second timer; both
 * refresh only when the proxy is available. Losing the link clears the list on the captured
 * context. OnNavigatedFrom stops the timer and detaches the handler, so calls to the two
 * navigation methods are expected to come in pairs.
 */
using System;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using System.Collections.ObjectModel;
using System.Windows;
using Wcct.NetworkManagement.Services;
using System.Timers;
using System.Threading;
using Timer = System.Timers.Timer;


//NWDetail页面构建
namespace Wcct.NetworkManagement.Views
{
    public sealed class NWDetailViewModel : ObservableObject, INavigationAware
    {


        private INetworkMgrProxy _networkMgrProxy;

        private SynchronizationContext SynchronizationContext;
        Timer timerFresh;
        public NWDetailViewModel()
        {
            // Captured on the constructing thread. Timer callbacks and the list clear are posted
            // here.
            SynchronizationContext= SynchronizationContext.Current;
            
            



            _networkMgrProxy = ServiceLocator.GetInstance<INetworkMgrProxy>();

            if (_networkMgrProxy.IsAvailable)
                _networkMgrProxy.Refresh();
           
        }
        ///响应proxy 的事件
        void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            //如果sever 启动，需要refresh
            if (_networkMgrProxy.IsAvailable)
            {
                
                _networkMgrProxy.Refresh();
            }
            else
            {
                SynchronizationContext.Post((o)=>{
                    // The list belongs to the shared proxy, so clearing it empties it for every
                    // view bound to that proxy. The clear is posted because this handler runs on
                    // the thread that raised the event.
                    _networkMgrProxy.NetworkList.Clear();                
               
                },null);
                

            }


            // Tells bindings to re-read IsAvailble, which reads the proxy's channel state live.
            RaisePropertyChanged("IsAvailble");





        }

        public bool IsAvailble
        {
            get
            {
                return _networkMgrProxy.IsAvailable;

            }
        }
        /// <summary>
        /// Runs on the captured context every 10 seconds. When the link is down it sends nothing.
        /// </summary>
        private void OnTimerRefreshPostFunc(object obj)
        {
          
               
              if (_networkMgrProxy.IsAvailable)
                {
                    _networkMgrProxy.Refresh();
                }
         
            
        }
   







        public  ObservableCollection<Adapter> NetworkList
        {
            get { return _networkMgrProxy.NetworkList; }
        }



        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _networkMgrProxy.IsAvailbleChanged += new EventHandler(Proxy_IsAvailbleChanged);
            // The timer starts enabled on each navigation in; it is stopped and disposed only in
            // OnNavigatedFrom.
            timerFresh = NetWorkTools.CreateTimter(SynchronizationContext, 10000, OnTimerRefreshPostFunc, true);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

            #region 
            if (timerFresh != null)
            {
                    timerFresh.Enabled = false;
                    timerFresh.Dispose();
            }

            #endregion

            _networkMgrProxy.IsAvailbleChanged -= Proxy_IsAvailbleChanged;

        }




    }
}
