using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Pritebex.Toolkit;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    public class SmallRulesTests
    {
        [Fact]
        public void SavedTroubleshootingSkipsBlankLinesAndTrims()
        {
            var lines = new ObservableCollection<Troubleshoot.Troubleshooting>
            {
                new Troubleshoot.Troubleshooting { text = "  Adapter found " },
                new Troubleshoot.Troubleshooting { text = "   " },
                new Troubleshoot.Troubleshooting { text = null },
                new Troubleshoot.Troubleshooting { text = "Link up" },
            };

            Assert.Equal("Adapter found" + Environment.NewLine + "Link up" + Environment.NewLine, TroubleshootingToString.Convert(lines));
        }

        [Theory]
        [InlineData("Pritebex AR9285 Wireless Network Adapter", "AR9285")]
        [InlineData("Other Wireless Network Adapter", "")]
        public void BoardNameIsTheWordAfterTheMaker(string description, string board)
        {
            var method = typeof(WirelessTool).GetMethod("GetAdapterBoardName", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.Equal(board, method.Invoke(null, new object[] { description, "Pritebex" }));
        }

        [Fact]
        public void RunStateChangeRequeriesBothCommands()
        {
            var data = new TroubleshootAllData
            {
                StartTroubleShootCommand = new DelegateCommand<object>(o => { }, o => true),
                StopTroubleShootCommand = new DelegateCommand<object>(o => { }, o => true),
            };
            int changes = 0;
            data.StartTroubleShootCommand.CanExecuteChanged += (o, e) => changes++;
            data.StopTroubleShootCommand.CanExecuteChanged += (o, e) => changes++;

            data.TroubleshootingRun = TroubleShootingRunStaus.TroubleShootingRunning;

            Assert.Equal(2, changes);
        }

        [Fact]
        public void BadDriverDateKeepsTheOldValue()
        {
            var diagnostics = new Troubleshoot.DiaDiagnostics { DriverDate = "2012-5-17" };
            string shown = diagnostics.DriverDate;

            diagnostics.DriverDate = "2012-13-40";

            Assert.Equal(new DateTime(2012, 5, 17).ToShortDateString(), shown);
            Assert.Equal(shown, diagnostics.DriverDate);
        }
    
        /// <summary>The shell's loader reads Localization/WirelessConfiguration.xaml from this assembly's resources.</summary>
        [Fact]
        public void StringsDictionaryIsWhereTheLoaderLooksAndHoldsEveryKey()
        {
            var assembly = typeof(WirelessConfigurationProxy).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Wcct.WirelessConfiguration.g.resources")))
            {
                var entry = reader.Cast<DictionaryEntry>().Single(e => (string)e.Key == "localization/wirelessconfiguration.baml");
                var baml = new MemoryStream();
                ((Stream)entry.Value).CopyTo(baml);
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
