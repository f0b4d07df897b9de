using System;
using System.Collections.Generic;
using System.Reflection;
using Pritebex.Net;
using Xunit;

namespace Wcct.Tests.Net
{
    public class ArpTests
    {
        // Arp.InterfaceArp is internal; the test assembly is no friend of Pritebex.Net, whose internal copies of the
        // toolkit's logging types would clash with the toolkit's own.
        private static readonly Type InterfaceArp = typeof(Arp).GetNestedType("InterfaceArp", BindingFlags.NonPublic);

        private static object FromString(string line)
        {
            return InterfaceArp.GetMethod("FromString").Invoke(null, new object[] { line });
        }

        private static bool AddFromString(object arp, string line)
        {
            return (bool)InterfaceArp.GetMethod("AddFromString").Invoke(arp, new object[] { line });
        }

        private static IList<string> Lookup(object arp, string macAddress)
        {
            return (IList<string>)InterfaceArp.GetProperty("Item").GetValue(arp, new object[] { macAddress });
        }

        [Fact]
        public void WindowsArpLinesParseIntoAnInterfaceTable()
        {
            // Lines captured from "arp -a" on Windows with a hosted network.
            var arp = FromString("Interface: 192.168.137.1 --- 0x12");
            Assert.Equal("192.168.137.1", InterfaceArp.GetProperty("InterfaceIP").GetValue(arp));

            Assert.False(AddFromString(arp, "  Internet Address      Physical Address      Type"));
            Assert.Null(FromString("  Internet Address      Physical Address      Type"));
            Assert.True(AddFromString(arp, "  192.168.137.23        a4-5e-60-c2-11-07     dynamic   "));
            Assert.True(AddFromString(arp, "  192.168.137.24        a4-5e-60-c2-11-07     dynamic   "));
            // The next interface's header is no entry of this one.
            Assert.False(AddFromString(arp, "Interface: 10.0.0.5 --- 0x7"));

            Assert.Equal(new[] { "192.168.137.23", "192.168.137.24" }, Lookup(arp, "a4-5e-60-c2-11-07"));
            Assert.Null(Lookup(arp, "00-1a-2b-3c-4d-5e"));
        }
    }
}
