using Xunit;

namespace Wcct.Tests
{
    /// <summary>Tests that open the loopback ports of the IPC channels run one at a time.</summary>
    [CollectionDefinition("Ports", DisableParallelization = true)]
    public class PortsCollection
    {
    }
}
