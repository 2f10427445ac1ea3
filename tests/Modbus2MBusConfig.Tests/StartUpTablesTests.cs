/*
 * Checks that IniFile returns the key-value lines of one section as HexStringPair entries. It is
 * tested against the tables in the shipped MBusConf.ini and against a small temporary file.
 */
using System;
using System.IO;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class StartUpTablesTests
    {
        private static readonly string shippedIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBusConf.ini");

        [Theory]
        [InlineData("MEDIA_VARIABLE", 0x0E, "0E Bus/System")]
        [InlineData("VIF", 0x00, "00 Energy (Wh*0.001)")]
        [InlineData("VIFE_FB", 0x00, "00 Energy (MWh*0.1)")]
        [InlineData("VIFE_FD", 0x00, "00 Credit (currency*0.001)")]
        public void ShippedSectionRunsFrom00WithoutAHoleAndHoldsTheDefault(string section, int code, string entry)
        {
            HexStringPair[] table = new IniFile(shippedIni).ReadSection(section);

            Assert.NotEmpty(table);
            // Each key must equal its index in two-digit upper-case hex, so a code indexes the
            // table directly: 0x0E gives table[14], whose key is 0E.
            for (int i = 0; i < table.Length; i++)
                Assert.Equal(i.ToString("X2"), table[i].Hex);
            Assert.Equal(entry, table[code].ToString());
        }

        [Fact]
        public void SectionGivesOnlyItsOwnLinesInFileOrder()
        {
            string path = Path.GetTempFileName();
            // Section B has a padded key and value and a lower key after a higher one, with
            // sections on both sides, to show trimming, file order and where a section ends.
            File.WriteAllText(path, "[A]\n00=Zero\n\n[B]\n 01 = One \n00=Nil\n[C]\n02=Two\n");
            try
            {
                HexStringPair[] section = new IniFile(path).ReadSection("B");

                Assert.Equal(new[] { "01 One", "00 Nil" }, Array.ConvertAll(section, pair => pair.ToString()));
                Assert.Empty(new IniFile(path).ReadSection("D"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingFileThrows()
        {
            // The constructor throws before any section is read, and ThrowsAny accepts any type
            // derived from IOException.
            Assert.ThrowsAny<IOException>(() => new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Missing.ini")));
        }
    }
}
