/*
 * These tests check how a peer's Wi-Fi Display information elements are parsed into
 * DCWFDInfoElements sub-elements, and how one sub-element is written back to bytes. Parse
 * concatenates the given sub-elements into one tag's displayIEs, passes that tag through
 * DCP2PDeviceSetImpl.Update, and returns the parsed info of the only peer. The cases cover audio
 * flags, the session info length, unknown ids and a truncated last element.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Linq;
using DCWpaSupplicantLib;
using Pritebex.DCWiFiDisplay;
using Pritebex.DCWlan;
using Xunit;

namespace Wcct.Tests.DCWlan
{
    public class DCWFDInfoTests
    {
        private static readonly byte[] DeviceInfo = { 0x00, 0x00, 0x06, 0x00, 0x11, 0x1C, 0x44, 0x00, 0xC8 };
        private static readonly byte[] Bssid = { 0x01, 0x00, 0x06, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
        private static readonly byte[] LocalIP = { 0x08, 0x00, 0x05, 0x01, 192, 168, 49, 1 };

        // The Wi-Fi Display elements as a peer found by the library carries them.
        private static DCWFDInfoElements Parse(params byte[][] elements)
        {
            // The elements are parsed by the device set, just as for a discovered peer, rather
            // than by calling a parser directly.
            var set = new DCP2PDeviceSetImpl();
            set.Update(new tag_p2p_device
            {
                p2p_device_addr = new byte[] { 0x02, 0, 0, 0, 0, 0x01 },
                pri_dev_type = "7-0050F204-1",
                displayIEs = elements.SelectMany(e => e).ToArray(),
            });
            return set.Devices[0].DCWFDInfo;
        }

        private static byte[] Audio(byte lpcmModes)
        {
            // Only the lpcmModes byte varies. The latencies the first test expects, 5 for LPCM and
            // 7 for AC3, come from this fixed layout.
            return new byte[] { 0x02, 0x00, 0x0F, 0, 0, 0, lpcmModes, 5, 0, 0, 0, 0x01, 6, 0, 0, 0, 0x07, 7 };
        }

        [Fact]
        public void AudioFormats_EachLPCMBitSetsItsOwnFlag()
        {
            // With 0x01, only the two-channel LPCM flag is set. With 0x02 below, only the
            // other-format flag is set, so each bit maps to its own flag.
            var twoChannel = Parse(Audio(0x01)).DCWFDAudioFormatsSub;
            Assert.True(twoChannel.LPCMModesSupport2ChannelLPCMAudio);
            Assert.False(twoChannel.LPCMModesSupportOtherAudioFormat);
            Assert.Equal(5, twoChannel.LPCMDecoderLatency);
            Assert.True(twoChannel.ACCModesSupport2Channel);
            Assert.True(twoChannel.AC3ModesSupport6Channel);
            Assert.Equal(7, twoChannel.AC3DecoderLatency);

            var other = Parse(Audio(0x02)).DCWFDAudioFormatsSub;
            Assert.False(other.LPCMModesSupport2ChannelLPCMAudio);
            Assert.True(other.LPCMModesSupportOtherAudioFormat);
        }

        [Fact]
        public void SessionInfo_StopsAtItsOwnLength()
        {
            var descriptor = new byte[23];
            descriptor[5] = 0x42;
            // The session element declares a body of 24 bytes: a length byte of 23 followed by one
            // 23-byte descriptor. The BSSID and local IP elements come after it, so parsing must
            // stop at that length to find them.
            var session = new byte[] { 0x09, 0x00, 24, 23 }.Concat(descriptor).ToArray();

            var info = Parse(session, Bssid, LocalIP);

            var d = Assert.Single(info.DCWFDSessionInfoSub.descriptorSet);
            // The test sets the descriptor's sixth byte to 0x42 and expects it as the last byte of
            // the descriptor's device address.
            Assert.Equal(0x42, d.deviceAddress.GetAddressBytes()[5]);
            Assert.Equal(PhysicalAddress.Parse("0A-0B-0C-0D-0E-0F"), info.DCWFDAssociatedBSSIDSub.associatedBSSID);
            Assert.Equal(IPAddress.Parse("192.168.49.1"), info.DCWFDLocalIPAddressSub.ipAddress);
        }

        [Fact]
        public void SessionInfo_NoneAddressesAreWrittenAsZeros()
        {
            var session = new DCWFDSessionInfo();
            session.AddDeviceInfoDescriptor(new DCWFDDeviceInfoDescriptor());

            var expected = new byte[24];
            // A descriptor with no addresses set still takes its full 23 bytes, all zero, after
            // the leading length byte of 23.
            expected[0] = 23;
            Assert.Equal(expected, session.ToByteArray());
        }

        [Fact]
        public void UnknownId_IsSkippedByItsLength()
        {
            var unknown = new byte[] { 0x20, 0x00, 0x02, 0x00, 0x00 };

            // The unknown element comes first. The device info after it is only found if the
            // parser skips the unknown body by its declared length.
            var info = Parse(unknown, DeviceInfo);

            Assert.Equal(DCDisplayType.PrimarySink, info.DCWFDDeviceInfoSub.type);
            Assert.Equal(0x1C44, info.DCWFDDeviceInfoSub.tcpPortNumber);
            Assert.Equal(200, info.DCWFDDeviceInfoSub.maxAverageThroughput);
        }

        [Fact]
        public void TruncatedTail_IsLeftOut()
        {
            // The BSSID element is cut to 6 of its 9 bytes, so its declared length runs past the
            // end. The complete element before it is still kept.
            var info = Parse(DeviceInfo, Bssid.Take(6).ToArray());

            Assert.NotNull(info.DCWFDDeviceInfoSub);
            Assert.Null(info.DCWFDAssociatedBSSIDSub);
        }
    }
}
