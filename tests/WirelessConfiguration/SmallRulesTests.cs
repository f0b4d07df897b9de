/*
 * Checks three small rules: pulling the board name out of an adapter description, detecting
 * Windows 8 or later, and whether the localized strings dictionary is compiled where the shell
 * looks for it. The private helper is reached by reflection, and the dictionary is found by
 * reading the assembly's WPF resource stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    public class SmallRulesTests
    {
        [Theory]
        [InlineData("Pritebex AR9285 Wireless Network Adapter", "AR9285")]
        [InlineData("Other Wireless Network Adapter", "")]
        public void BoardNameIsTheWordAfterTheMaker(string description, string board)
        {
            // GetAdapterBoardName is private and static, so it is found by reflection and called
            // with the description and the maker.
            var method = typeof(WirelessTool).GetMethod("GetAdapterBoardName", BindingFlags.NonPublic | BindingFlags.Static);

            // With maker "Pritebex", "Pritebex AR9285 Wireless Network Adapter" gives "AR9285"; a
            // description without the maker gives an empty string.
            Assert.Equal(board, method.Invoke(null, new object[] { description, "Pritebex" }));
        }

        /// <summary>A two-digit part, such as 10.0 or a minor of 18, still counts as 6.2 or later.</summary>
        [Fact]
        public void Windows8OrLaterIsReadFromTheVersionNumbers()
        {
            var version = Environment.OSVersion.Version;

            // The expected value is computed from the same OS version, so the test passes on any
            // host and checks only that iswin8 agrees with this comparison.
            Assert.Equal(version.Major > 6 || (version.Major == 6 && version.Minor >= 2), WiFiInformation.iswin8());
        }

        /// <summary>The shell's loader reads Localization/WirelessConfiguration.xaml from this assembly's resources.</summary>
        [Fact]
        public void StringsDictionaryIsWhereTheLoaderLooksAndHoldsEveryKey()
        {
            var assembly = typeof(WirelessConfigurationProxy).Assembly;
            // WPF compiles XAML pages into BAML inside the "<assembly>.g.resources" stream, under
            // lower-cased resource paths.
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Wcct.WirelessConfiguration.g.resources")))
            {
                // Single fails if the entry is missing or appears more than once.
                var entry = reader.Cast<DictionaryEntry>().Single(e => (string)e.Key == "localization/wirelessconfiguration.baml");
                var baml = new MemoryStream();
                ((Stream)entry.Value).CopyTo(baml);
                // The BAML is binary; decoding it as UTF-8 only serves to search it for the key
                // names.
                string text = Encoding.UTF8.GetString(baml.ToArray());

                foreach (string key in new[] { "WCNavigationItemLabel", "WCMainUnKownSate", "WCTrayInfoRadioOff", "WCTroubleCartInsertCaption",
                    "WCTroubleCartInsertGo", "WCTroubleCartInsertLost", "WCTroubleCurrentRadioStatusRadioOn", "WCTroubleShootingSaveFileFilter" })
                {
                    Assert.Contains(key, text);
                }
            }
        }
    }
}
