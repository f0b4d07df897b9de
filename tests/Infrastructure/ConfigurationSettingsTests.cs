/*
 * These tests check that ConfigurationSettings writes values to an XML file at the given path and
 * reads them back with defaults. xUnit creates a new instance of this class for each test and
 * disposes it afterwards, so each test gets its own GUID-named temporary folder, which is deleted
 * when it exists.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Wcct.Infrastructure;
using Xunit;

namespace Wcct.Tests.Infrastructure
{
    public class ConfigurationSettingsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "wcct-settings-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void ValueSetIsReadBackFromTheFileByANewInstance()
        {
            var path = Path.Combine(_folder, "Wcct", "Settings.xml");
            // The folder and its Wcct subfolder do not exist yet, so setting a value has to create
            // them before writing the file.
            new ConfigurationSettings(path).SetValueByKey("LastIsLanActive", true);

            var settings = new ConfigurationSettings(path);
            Assert.True(settings.GetValueByKey("LastIsLanActive", false));
            // A key that was never set returns the given default, even when the file exists.
            Assert.False(settings.GetValueByKey("LastAppExitDisableRadio", false));
        }

        [Fact]
        public void MissingFileGivesTheDefault()
        {
            var settings = new ConfigurationSettings(Path.Combine(_folder, "Settings.xml"));

            Assert.True(settings.GetValueByKey("LastIsLanActive", true));
            // Reading a missing file returns the default and does not create the file.
            Assert.False(File.Exists(Path.Combine(_folder, "Settings.xml")));
        }

        [Fact]
        public void ValueIsStoredCultureInvariant()
        {
            var path = Path.Combine(_folder, "Settings.xml");
            var culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma, so a culture-dependent write would store
            // "1,5" instead of "1.5".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new ConfigurationSettings(path).SetValueByKey("Ratio", 1.5);
                Assert.Equal(1.5, new ConfigurationSettings(path).GetValueByKey("Ratio", 0.0));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The check reads the raw file after the culture is restored, so it proves the stored
            // text itself is invariant, not only that reading and writing agree.
            Assert.Contains("Value=\"1.5\"", File.ReadAllText(path));
        }
    }
}
