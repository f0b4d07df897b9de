/*
 * These tests check how DCP2PDeviceSetImpl turns a wpa_supplicant device tag into a peer, and how
 * it keeps one entry per device address. Update reads the name, type, host address, config methods
 * and Wi-Fi Display data, and Remove drops a peer by its address. The SetTypeFromWPS cases show
 * how the primary device type string maps to a device type.
 */
using System.Net.NetworkInformation;
using System.Text;
using DCWpaSupplicantLib;
using Pritebex.DCWlan;
using Xunit;

namespace Wcct.Tests.DCWlan
{
    public class DCP2PDeviceSetTests
    {
        private static readonly byte[] PeerAddress = { 0x02, 0, 0, 0, 0, 0x01 };
        private static readonly byte[] OwnerAddress = { 0x02, 0, 0, 0, 0, 0x09 };

        /// <summary>
        /// Every tag built here carries the same device type and config methods, so the tests vary
        /// only the address, the name and the fields they set themselves.
        /// </summary>
        private static tag_p2p_device Tag(byte[] address, string name)
        {
            return new tag_p2p_device
            {
                p2p_device_addr = address,
                device_name = Encoding.UTF8.GetBytes(name),
                pri_dev_type = "1-0050F204-5",
                config_methods = 0x0188,
            };
        }

        [Fact]
        public void Update_ReadsTheTagIntoAPeer()
        {
            var set = new DCP2PDeviceSetImpl();
            // The name holds a NUL byte, and the peer's name is expected to stop there, so
            // "Notebook\0junk" reads as "Notebook".
            var tag = Tag(PeerAddress, "Notebook\0junk");
            tag.member_in_go_dev = OwnerAddress;
            set.Update(tag);

            var peer = (DCP2PDeviceImpl)set.Devices[0];
            Assert.Equal("Notebook", peer.name);
            Assert.Equal(DCDeviceType.DC_Notebook, peer.type);
            Assert.False(peer.isNetworkHost);
            // Without the group owner capability, the host address is taken from member_in_go_dev,
            // not from the peer's own address.
            Assert.Equal(new PhysicalAddress(OwnerAddress), peer.HostAddress);
            Assert.True(peer.configMethodSupportPBC);
            Assert.True(peer.configMethodSupportDisplayPin);
            Assert.True(peer.configMethodSupportEnterPin);
            Assert.False(peer.configMethodSupportStaticPin);
            // The tag has no displayIEs, so the peer has no Wi-Fi Display info.
            Assert.Null(peer.DCWFDInfo);
        }

        [Fact]
        public void Update_GroupOwnerIsItsOwnHost()
        {
            var set = new DCP2PDeviceSetImpl();
            var tag = Tag(PeerAddress, "Owner");
            tag.member_in_go_dev = OwnerAddress;
            tag.group_capab = (uint)GroupCapability.Go;
            set.Update(tag);

            var peer = (DCP2PDeviceImpl)set.Devices[0];
            Assert.True(peer.isNetworkHost);
            // With the group owner capability set, the peer is its own host, and member_in_go_dev
            // is ignored.
            Assert.Equal(new PhysicalAddress(PeerAddress), peer.HostAddress);
        }

        [Fact]
        public void Update_ReplacesTheSamePeerInPlace_AndRemoveDropsIt()
        {
            var set = new DCP2PDeviceSetImpl();
            set.Update(Tag(PeerAddress, "First"));
            set.Update(Tag(OwnerAddress, "Other"));
            set.Update(Tag(PeerAddress, "Renamed"));

            // The third Update has the first tag's address, so it replaces that entry at index 0
            // instead of appending a third.
            Assert.Equal(2, set.Devices.Count);
            Assert.Equal("Renamed", set.Devices[0].name);
            Assert.Equal("Other", set.Devices[1].name);

            set.Remove(PeerAddress);
            Assert.Equal("Other", Assert.Single(set.Devices).name);
        }

        [Theory]
        [InlineData("1-0050F204-1", DCDeviceType.DC_DeskTop)]
        [InlineData("10-0050F204-5", DCDeviceType.DC_SmartPhone)]
        [InlineData("7-0050F204", DCDeviceType.DC_DeviceUnknown)]
        public void SetTypeFromWPS_ReadsTheCategory(string wps, DCDeviceType expected)
        {
            Assert.Equal(expected, DCP2PDeviceImpl.SetTypeFromWPS(wps));
        }
    }
}
