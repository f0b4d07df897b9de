using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Pritebex.Toolkit
{
  public static class NetHelper
  {
    /// <summary>
    /// Checks the port availability. Please note this check is subject to a race condition.
    /// i.e. another process may have requested the port between the time this port
    /// was selected and attempted to be used.
    /// </summary>
    /// <param name="port">The port to check.</param>
    /// <returns>True if the port was available. Otherwise, false.</returns>
    public static bool GetIsTcpPortAvailable(int port)
    {
      // Both listeners and established connections are checked, because a port in use by an open
      // connection cannot be bound either, even with no listener on it.
      var iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

      var activeTcpListeners = iPGlobalProperties.GetActiveTcpListeners();
      foreach (var point in activeTcpListeners)
      {
        if (point.Port == port)
        {
          return false;
        }
      }

      var activeTcpConnections = iPGlobalProperties.GetActiveTcpConnections();
      foreach (var info in activeTcpConnections)
      {
        if (info.LocalEndPoint.Port == port)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Gets a random, not in use IPv4 port between [0,65535].
    /// </summary>
    public static int GetRandomAvailableTcpPort()
    {
      // Port 0 asks the OS to assign a free ephemeral port on loopback; the listener is stopped
      // right away, so the port may be taken by someone else before the caller uses it.
      var l = new TcpListener(IPAddress.Parse("127.0.0.1"), 0);
      l.Start();
      var port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }
  }
}
