using Pritebex.Net;
using Xunit;

namespace Wcct.Tests.Net
{
    public class ArpTests
    {
        // Captured from "arp -a" on Windows with a hosted network.
        private const string Output = "\r\n" +
            "Interface: 192.168.137.1 --- 0x12\r\n" +
            "  Internet Address      Physical Address      Type\r\n" +
            "  192.168.137.23        a4-5e-60-c2-11-07     dynamic   \r\n" +
            "  192.168.137.255       ff-ff-ff-ff-ff-ff     static    \r\n" +
            "\r\n" +
            "Interface: 10.0.0.5 --- 0x7\r\n" +
            "  Internet Address      Physical Address      Type\r\n" +
            "  10.0.0.1              00-1a-2b-3c-4d-5e     dynamic   \r\n" +
            "  10.0.0.9              a4-5e-60-c2-11-07     dynamic   \r\n";

        [Fact]
        public void WindowsArpTextParsesIntoInterfaceTables()
        {
            // The line loop of Arp.RetriveArpTable.
            var table = new Arp.InterfaceArpCollection();
            Arp.InterfaceArp current = null;
            foreach (string line in Output.Split('\n', '\r'))
            {
                if (line.Length > 0 && (current == null || !current.AddFromString(line)))
                {
                    var arp = Arp.InterfaceArp.FromString(line);
                    if (arp != null)
                    {
                        current = arp;
                        table.Add(current);
                    }
                }
            }

            Assert.Equal(2, table.Count);
            Assert.Equal(new[] { "192.168.137.23" }, table["192.168.137.1"]["a4-5e-60-c2-11-07"]);
            Assert.Equal(new[] { "10.0.0.9" }, table["10.0.0.5"]["a4-5e-60-c2-11-07"]);
            Assert.Equal(new[] { "10.0.0.1" }, table["10.0.0.5"]["00-1a-2b-3c-4d-5e"]);
            Assert.Null(table["10.0.0.5"]["ff-ff-ff-ff-ff-ff"]);
        }
    }
}
