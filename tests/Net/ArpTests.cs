using System;
using System.Collections.Generic;
using System.Reflection;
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

        // Arp.InterfaceArp is internal; the test assembly is no friend of Pritebex.Net, whose internal copies of the
        // toolkit's logging types would clash with the toolkit's own.
        private static readonly Type InterfaceArp = typeof(Arp).GetNestedType("InterfaceArp", BindingFlags.NonPublic);

        private static IList<string> Lookup(object arp, string macAddress)
        {
            return (IList<string>)InterfaceArp.GetProperty("Item").GetValue(arp, new object[] { macAddress });
        }

        [Fact]
        public void WindowsArpTextParsesIntoInterfaceTables()
        {
            // The line loop of Arp.RetriveArpTable.
            var table = new Dictionary<string, object>();
            object current = null;
            foreach (string line in Output.Split('\n', '\r'))
            {
                if (line.Length > 0 && (current == null || !(bool)InterfaceArp.GetMethod("AddFromString").Invoke(current, new object[] { line })))
                {
                    var arp = InterfaceArp.GetMethod("FromString").Invoke(null, new object[] { line });
                    if (arp != null)
                    {
                        current = arp;
                        table.Add((string)InterfaceArp.GetProperty("InterfaceIP").GetValue(arp), arp);
                    }
                }
            }

            Assert.Equal(2, table.Count);
            Assert.Equal(new[] { "192.168.137.23" }, Lookup(table["192.168.137.1"], "a4-5e-60-c2-11-07"));
            Assert.Equal(new[] { "10.0.0.9" }, Lookup(table["10.0.0.5"], "a4-5e-60-c2-11-07"));
            Assert.Equal(new[] { "10.0.0.1" }, Lookup(table["10.0.0.5"], "00-1a-2b-3c-4d-5e"));
            Assert.Null(Lookup(table["10.0.0.5"], "ff-ff-ff-ff-ff-ff"));
        }
    }
}
