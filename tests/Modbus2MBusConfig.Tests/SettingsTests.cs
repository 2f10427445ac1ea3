/*
 * Checks that Configuration carries the last language, window size and parameters through an XML
 * settings file, and how it reports content it cannot read. xUnit makes a new class instance for
 * each test, so every test gets its own temporary file, which Dispose deletes afterwards.
 */
using System;
using System.IO;
using System.Windows;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file on disk, so a test that skips
        /// InsertDefaultContent starts from an existing but empty file.
        /// </summary>
        private readonly FileInfo file = new FileInfo(Path.GetTempFileName());

        /// <summary>
        /// A static constructor runs once, before the first test of the class creates an instance.
        /// </summary>
        static SettingsTests()
        {
            WpfStandIns.Use();
        }

        public void Dispose()
        {
            file.Delete();
        }

        [Fact]
        public void DefaultContentReadsBackAsTheDefaults()
        {
            Configuration.InsertDefaultContent(file);

            Configuration configuration = new Configuration(file);

            Assert.Equal("English (English)", configuration.LastLanguage);
            Assert.Equal(new Size(1500, 600), configuration.ApplicationSize);
            Assert.Equal(65535u, configuration.Parameters.MaxPortNumber);
        }

        [Fact]
        public void SavedLanguageSizeAndParametersReadBack()
        {
            Configuration.InsertDefaultContent(file);
            Configuration configuration = new Configuration(file);
            configuration.Parameters.MaxPortNumber = 1024;

            // Fractional sizes come back rounded: 800.4 reads back as 800 and 401.6 as 402.
            configuration.Save("Svenska (Swedish)", new Size(800.4, 401.6));
            // A new FileInfo and a new Configuration make the asserts depend only on what Save
            // wrote to disk.
            Configuration reread = new Configuration(new FileInfo(file.FullName));

            Assert.Equal("Svenska (Swedish)", reread.LastLanguage);
            Assert.Equal(new Size(800, 402), reread.ApplicationSize);
            Assert.Equal(1024u, reread.Parameters.MaxPortNumber);
        }

        [Fact]
        public void MissingOrEmptyFileGivesTheDefaultsAndTakesTheSettingsSaved()
        {
            // No default content is inserted here, so Configuration reads the empty file made by
            // GetTempFileName.
            Configuration configuration = new Configuration(file);

            Assert.Equal("English (English)", configuration.LastLanguage);
            Assert.Equal(new Size(1500, 600), configuration.ApplicationSize);
            Assert.Equal(65535u, configuration.Parameters.MaxPortNumber);
            configuration.Save("Svenska (Swedish)", new Size(800, 400));
            Assert.Equal("Svenska (Swedish)", new Configuration(new FileInfo(file.FullName)).LastLanguage);
        }

        [Fact]
        public void NonNumericWidthFailsWithConfigurationsMessage()
        {
            File.WriteAllText(file.FullName, "<Configuration LastLanguage=\"English (English)\" Width=\"wide\" Height=\"600\" />");

            // Assert.Throws matches the exact type, so the failure must be a plain Exception that
            // wraps the parse error, not the FormatException itself.
            Exception error = Assert.Throws<Exception>(() => new Configuration(file));

            Assert.StartsWith("Unable to read last language and application size", error.Message);
            Assert.IsType<FormatException>(error.InnerException);
        }

        [Fact]
        public void UnconvertibleParameterFailsWithConfigurationsMessage()
        {
            // MaxPortNumber is unsigned, so -1 cannot be converted and reading the parameters
            // fails.
            File.WriteAllText(file.FullName, "<Configuration LastLanguage=\"English (English)\" Width=\"1\" Height=\"1\">" +
                "<Parameters><MaxPortNumber>-1</MaxPortNumber></Parameters></Configuration>");

            Exception error = Assert.Throws<Exception>(() => new Configuration(file));

            Assert.StartsWith("Unable to read parameters", error.Message);
        }
    }
}
