/*
 * Read-only observable wrapper over a list of NetworkInterface objects. Changes made to the
 * wrapped collection show through it and raise its notifications.
 */
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;

namespace Pritebex.Net
{
    public class NetworkInterfaceCollection : ReadOnlyObservableCollection<NetworkInterface>
    {
        public NetworkInterfaceCollection(ObservableCollection<NetworkInterface> networkInterfaces)
            : base(networkInterfaces)
        { }
    }
}
