/*
 * Keeps a local, observable copy of a network adapter list in step with a remote process over a
 * TCP channel on port 7000. Outgoing commands are built by FolksyCommandFactory with source
 * "WCCT", serialized with Json.Arrayfy and sent on the channel. Incoming bytes arrive through
 * OnReceiveIpcData and are parsed into a FolksyEvent. The event is posted to the captured
 * SynchronizationContext, where ProcessEvent dispatches by event id to the REFRESH, ADD_ROW or
 * REMOVE_ROW handler, which edits NetworkList. Each channel state change raises IsAvailbleChanged,
 * and reaching ConnectionEstablished also sends GET_STATUS.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Pritebex.Remoting;
using System.Collections.ObjectModel;
using System.Threading;
using Pritebex.Toolkit;
using Wcct.Infrastructure;


namespace Wcct.NetworkManagement
{
    public sealed class NetworkMgrProxy : INetworkMgrProxy, IPodIpcObserver
    {
        public const int EDVAC_IPC_CONTROL_PORT = 7000;
        public const string EDVAC_SOURCE = "WCCT";

        readonly PodIpc _ipc;
        readonly FolksyCommandFactory _folksyCommandFactory;
         /// <summary>
         /// Maps event ids to handlers. AddEventHandlers fills it once in the constructor, and
         /// afterwards ProcessEvent only reads it.
         /// </summary>
         readonly Dictionary<string, FolksyEventHandler> _folksyEventHandlers = new Dictionary<string, FolksyEventHandler>();   

        readonly WeakDelegateManager _weakDelegateManager;

        /// <summary>
        /// Incoming events are posted to this context, so every NetworkList edit runs on its
        /// thread. Setting it after construction changes where later events are handled.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        

        public NetworkMgrProxy()
        {
            //默认在UI线程中，如果不是，需要外部设置
            SynchronizationContext = SynchronizationContext.Current;
            NetworkList = new ObservableCollection<Adapter>();
            // Passes this as the observer, so data received on the channel comes back through
            // OnReceiveIpcData.
            _ipc = PodIpc.CreateTcpIpc(EDVAC_IPC_CONTROL_PORT, true, this);
            _folksyCommandFactory = new FolksyCommandFactory(EDVAC_SOURCE);
            _weakDelegateManager = new WeakDelegateManager();

            _ipc.StateChanged += Ipc_StateChanged;

            // Handlers must be registered before events are processed, because ProcessEvent drops
            // any id that has no entry.
            AddEventHandlers();

            // The channel may have connected before the handler was added.
            if (_ipc.State == IpcState.ConnectionEstablished)
            {
                // Replaying the handler raises IsAvailbleChanged and sends GET_STATUS, exactly as
                // a real state transition would.
                Ipc_StateChanged(_ipc, EventArgs.Empty);
            }
        }

        public bool IsAvailable
        {
            get
            {
               // Read live from the channel on every call, never cached.
               return _ipc.State == IpcState.ConnectionEstablished;
            
            }
        }
       //增加事件
        public event EventHandler IsAvailbleChanged;


        void RaiseIsAvailbleChanged()
        {
            // Copying the delegate to a local first means a concurrent unsubscribe between the
            // null check and the call cannot leave it null.
            EventHandler handler = IsAvailbleChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);

            }


        }
        /// <summary>
        /// Runs on whichever thread raised StateChanged. IsAvailbleChanged subscribers are
        /// therefore called on that same thread, not on the captured context.
        /// </summary>
        void Ipc_StateChanged(object sender, EventArgs e)
         {
             //ipc 状态改变
             RaiseIsAvailbleChanged();

             if (_ipc.State == IpcState.ConnectionEstablished)
             {
                 // Requests the remote side's current status once each time the connection is
                 // established.
                 this.GetStatusAsync();
                   
             }
         }



        public void SendCommand(string requestType, string data)
        {
            IFolksyCommand folksyCommand = _folksyCommandFactory.CreateCommand(requestType, data);
            SendCommand(folksyCommand);
        }

        public void SendCommand<T>(string requestType, T data)
        {
            IFolksyCommand folksyCommand = _folksyCommandFactory.CreateCommand(requestType, data);
            SendCommand(folksyCommand);
        }

        public void SendCommand(string requestType)
        {
            // Null data yields a command with no payload. REFRESH, GET_STATUS and EXIT reach this
            // overload through the extension methods.
            IFolksyCommand folksyCommand = _folksyCommandFactory.CreateCommand(requestType, null);
            SendCommand(folksyCommand);
        }

        private void SendCommand(IFolksyCommand folksyCommand)
        {
            // All three public overloads end here. The command is serialized by Json.Arrayfy and
            // handed to the channel as one message.
            var data=Json.Arrayfy(folksyCommand);
            _ipc.Send(data);
        }

        public ObservableCollection<Adapter> NetworkList { get; set; }





        /// <summary>
        /// Called by PodIpc with a native pointer. The bytes are copied into a managed array before
        /// parsing, and only the parsed event crosses to the context thread.
        /// </summary>
        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {

            byte[] buff;

            try
            {
                buff = new byte[dataSize];
                Marshal.Copy(data, buff, 0, (int)dataSize);

                FolksyEvent fe = Json.Parse<FolksyEvent>(buff);

                // The parsed event is passed as the post state, so ProcessEvent runs later on the
                // context's thread. Exceptions thrown there are not caught by this try block.
                SynchronizationContext.Post((state) =>
                {
                    ProcessEvent((IFolksyEvent)state);

                }, fe);
            }
            catch (Exception ex)
            {
                // Copy and parse failures are logged and the message is dropped. Nothing is
                // rethrown to the channel.
                Logging.Error(ex.ToString());

            }
           

            
        }

        private void AddEventHandlers()
        {
            AddEventHandler("REFRESH", OnRefreshFolksyEvent);
            AddEventHandler("ADD_ROW", OnAddOrUpdateRowFolksyEvent);
            AddEventHandler("REMOVE_ROW", OnRemoveRowFolksyEvent);
        }

        private void AddEventHandler(string eventType, FolksyEventHandler folksyEventHandler)
        {
            // Dictionary.Add throws on a duplicate id, so each event type has exactly one handler.
            _folksyEventHandlers.Add(eventType, folksyEventHandler);
        }

        private void ProcessEvent(IFolksyEvent folksyEvent)
        {
            FolksyEventHandler folksyEventHandler = null;

            // Event ids with no registered handler are ignored without logging.
            if (_folksyEventHandlers.TryGetValue(folksyEvent.EventId, out folksyEventHandler))
            {
                folksyEventHandler(this, folksyEvent);
            }


           
        }

        /// <summary>
        /// REFRESH carries the full list as JSON. The list is cleared, raising one Reset, and then
        /// refilled in received order, raising one Add per adapter.
        /// </summary>
        private static void OnRefreshFolksyEvent(object sender, IFolksyEvent folksyEvent)
        {
            NetworkMgrProxy proxy = (NetworkMgrProxy)sender;
            string data = folksyEvent.Data;
            var adapters = Json.Parse<List<Adapter>>(data);
            proxy.NetworkList.Clear();
             foreach (Adapter adapter in adapters)
             {
                 proxy.NetworkList.Add(adapter);
             }
        }

        /// <summary>
        /// ADD_ROW is an upsert keyed on Guid. For example, if the row at index 2 has the incoming
        /// Guid, it is replaced at index 2 with a Replace notification; if no row matches, the
        /// adapter is appended.
        /// </summary>
        private static void OnAddOrUpdateRowFolksyEvent(object sender, IFolksyEvent folksyEvent)
        {
            string data = folksyEvent.Data;   
            var adapter = Json.Parse<Adapter>(data);

            NetworkMgrProxy proxy = (NetworkMgrProxy)sender;
            ObservableCollection<Adapter> NetworkList = proxy.NetworkList;

            bool found = false;
            if (NetworkList == null)
                return;

            for (int i = 0; i < NetworkList.Count; i++)
            {

                // Guids are compared as ordinal strings, so a difference in letter case or braces
                // counts as a different adapter.
                if (NetworkList[i].Guid == adapter.Guid)
                {
                    found = true;
                    NetworkList[i] = adapter;
                    break;
                }
            }
            if (!found)
            {
                NetworkList.Add(adapter);
            }
                




        }
        /// <summary>
        /// For REMOVE_ROW, Data is the Guid string itself, not JSON. The first row with that Guid
        /// is removed, and if none matches the list is left unchanged.
        /// </summary>
        private static void OnRemoveRowFolksyEvent(object sender, IFolksyEvent folksyEvent)
        {

            string data = folksyEvent.Data;
            NetworkMgrProxy proxy = (NetworkMgrProxy)sender;
            ObservableCollection<Adapter> NetworkList = proxy.NetworkList;
            if (NetworkList == null)
                return;
             for (int i = 0; i < NetworkList.Count; i++)
             {

                 if (NetworkList[i].Guid == data)
                 {
                     NetworkList.RemoveAt(i);
                     break;
                 }
             }


        }






    }
}
