/*
 * Checks the input rules of DeviceProperties and the parity lookup used for COM settings. The
 * secondary address is rebuilt from IdNumber, Version and the two-character code at the start of
 * Medium whenever one of them changes. A value outside its allowed range leaves the previous value
 * in place. Functions.CharToParity turns each Parity name's first letter back into that parity.
 */
using System;
using System.IO.Ports;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class DeviceRulesTests
    {
        /// <summary>
        /// Both device tests start from this device. Its secondary address reads
        /// "10000003.4129.10.0E".
        /// </summary>
        private static DeviceProperties Device()
        {
            DeviceProperties device = new DeviceProperties();
            device.Medium = "0E Bus/System";
            device.IdNumber = "10000003";
            device.Version = 0x10;
            return device;
        }

        [Fact]
        public void SecondaryAddressFollowsIdNumberVersionAndMedium()
        {
            DeviceProperties device = Device();
            Assert.Equal("10000003.4129.10.0E", device.SecondaryAddress);

            // Expected results traced: "42" is padded to the eight digits "00000042", version 0x1A
            // is written as "1A", and "07 Water" contributes "07".
            device.IdNumber = "42";
            device.Version = 0x1A;
            device.Medium = "07 Water";

            Assert.Equal("00000042", device.IdNumber);
            Assert.Equal("00000042.4129.1A.07", device.SecondaryAddress);
        }

        [Fact]
        public void OutOfRangeValuesAreDropped()
        {
            DeviceProperties device = Device();
            // These are the highest values accepted. Setting them first shows that the refused
            // writes below leave them unchanged.
            device.PrimaryAddress = 250;
            device.SlaveAddress = 247;
            device.DeviceId = 255;

            // Each write falls just outside a limit: nine digits, letters in the id, versions 0x0F
            // and 0x20, primary 251, slave 0 and 248, and device id 256.
            device.IdNumber = "100000000";
            device.IdNumber = "12ab";
            device.Version = 0x0F;
            device.Version = 0x20;
            device.PrimaryAddress = 251;
            device.SlaveAddress = 0;
            device.SlaveAddress = 248;
            device.DeviceId = 256;

            Assert.Equal("10000003.4129.10.0E", device.SecondaryAddress);
            Assert.Equal(250, device.PrimaryAddress);
            Assert.Equal(247, device.SlaveAddress);
            Assert.Equal(255, device.DeviceId);
        }

        [Fact]
        public void ComSettingsLetterReadsBackAsItsParity()
        {
            // The five Parity names start with N, O, E, M and S. Each first letter is distinct, so
            // each letter maps to exactly one parity.
            foreach (Parity parity in Enum.GetValues(typeof(Parity)))
                Assert.Equal(parity, Functions.CharToParity(parity.ToString().Substring(0, 1)));

            // ThrowsAny accepts any exception type, so the exact error thrown for an unknown
            // letter is not pinned down.
            Assert.ThrowsAny<Exception>(() => Functions.CharToParity("X"));
        }
    }
}
