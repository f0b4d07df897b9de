namespace DirectConnect
{
    public static class DCContextExtensions
    {
        public static bool GetIsP2PEnabled(this IDCContext dc)
        {
            return dc.State == DCState.P2PEnabled;
        }

        /// <summary>
        /// A scan starts from enabled, or on top of a connection or a hosted group.
        /// </summary>
        public static bool GetCanStartScanning(this IDCContext dc)
        {
            var state = dc.State;
            return state == DCState.P2PEnabled
                || state == DCState.P2PConnected
                || state == DCState.P2PHosted;
        }

        public static DCP2PConnectingContext GetP2PConnectingContext(this IDCContext dc)
        {
            return dc.GetStateContext<DCP2PConnectingContext>();
        }

        /// <summary>
        /// While hosting a connect, the connected context is the one pushed onto the connecting one.
        /// </summary>
        public static DCP2PConnectedContext GetP2PConnectedContext(this IDCContext dc)
        {
            var connectedContext = dc.GetStateContext<DCP2PConnectedContext>();
            if (connectedContext == null)
            {
                var connectingContext = dc.GetP2PConnectingContext();
                if (connectingContext != null)
                {
                    connectedContext = connectingContext.Connected;
                }
            }
            return connectedContext;
        }
    }
}
