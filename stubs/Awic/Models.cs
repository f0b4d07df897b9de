// Stand-in for the vendor's helper processes (see Program.cs): the payloads, with the member names
// the Wcct program reads (its Synopsis, Troubleshoot and Adapter models). Unknown facts stay null.
namespace Awic
{
    // Port 7002, AWiC.
    internal sealed class RadioStatus
    {
        public int HardwareStatus;
        public int SoftwareStatus;
        public string RadioText;
    }

    internal sealed class ConnectStatus
    {
        public int ConnectType;
        public string ConnectString;
    }

    internal sealed class WifiNetwork
    {
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public string AdapterName { get; set; }
        public int SignalStrength { get; set; }
        public string ApName { get; set; }
        public bool IsLanActive { get; set; }
    }

    // Port 7000, AWiCMgr.
    internal sealed class Adapter
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public string ConnectionStatus { get; set; }
        public string SignalStrength { get; set; }
        public string Mode { get; set; }
        public string RadioState { get; set; }

        public bool SameAs(Adapter other)
        {
            return Name == other.Name && ConnectionStatus == other.ConnectionStatus
                && Mode == other.Mode && RadioState == other.RadioState;
        }
    }

    // Port 7001, AWiCDiag.
    internal sealed class CurrentStatus
    {
        public string ProfileName { get; set; }
        public string LinkStatus { get; set; }
        public string NetworkType { get; set; }
        public string IpAddress { get; set; }
        public string IpV6Address { get; set; }
        public string MacAddress { get; set; }
        public string NetworkName { get; set; }
        public string LocalMacAddress { get; set; }
    }

    internal sealed class AdvancedStatus
    {
        public string NetworkName { get; set; }
        public string MacAddress { get; set; }
        public string ReceiveRate { get; set; }
        public string TransmitRate { get; set; }
    }

    internal sealed class WifiInfo
    {
        public string Chipset { get; set; }
        public string Loacation { get; set; }
        public string Channel { get; set; }
    }
}
