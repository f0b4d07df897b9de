/*
 * Read-only observable view of hosted network peers that wraps the resolver's list, so only the
 * resolver changes it.
 */
using System.Collections.ObjectModel;

namespace Pritebex.Net
{
    public class WlanHostedNetworkPeerCollection : ReadOnlyObservableCollection<WlanHostedNetworkPeer>
    {
        public WlanHostedNetworkPeerCollection(ObservableCollection<WlanHostedNetworkPeer> peers)
            : base(peers)
        {
        }
    }
}
