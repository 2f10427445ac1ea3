/*
 * Checks how ObjectProperties works out its encoded Length: one DIF byte, one or two VIB bytes,
 * any DIFEs needed for storage, tariff and subunit, and the data width. Choosing a Modbus data
 * type also sets the M-Bus type of the same width. The expected lengths show how many bits each
 * DIFE carries. Values too large for ten DIFEs are refused and leave the fields at zero.
 */
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class ObjectEncodingTests
    {
        /// <summary>
        /// INT16 gives a two-byte data part, so a fresh object is 1 + 1 + 2 = 4 bytes long.
        /// </summary>
        private static ObjectProperties Object()
        {
            ObjectProperties properties = new ObjectProperties();
            properties.ModbusDT = ModbusDataTypes.INT16;
            return properties;
        }

        [Fact]
        public void LengthIsDibPlusVibPlusData()
        {
            ObjectProperties properties = Object();
            Assert.Equal(MBusDataTypes.INT16, properties.MBusDT);
            Assert.Equal(1 + 1 + 2, properties.Length);

            properties.VIB = VIB.VIF_FB;
            // VIF_FB adds a second VIB byte, giving 5.
            Assert.Equal(1 + 2 + 2, properties.Length);

            properties.VIB = VIB.VIF_FD;
            properties.ModbusDT = ModbusDataTypes.UINT64;
            // VIF_FD also takes two VIB bytes, and UINT64 takes eight data bytes, giving 11.
            Assert.Equal(1 + 2 + 8, properties.Length);
        }

        [Fact]
        public void ModbusTypeSetsTheMBusTypeOfTheSameWidth()
        {
            ObjectProperties properties = Object();
            // Unsigned and MOD types map to the signed M-Bus integer of equal width, and FLOAT
            // maps to REAL32.
            var expected = new (ModbusDataTypes, MBusDataTypes, int)[]
            {
                (ModbusDataTypes.INT16, MBusDataTypes.INT16, 2), (ModbusDataTypes.UINT16, MBusDataTypes.INT16, 2),
                (ModbusDataTypes.INT32, MBusDataTypes.INT32, 4), (ModbusDataTypes.UINT32, MBusDataTypes.INT32, 4),
                (ModbusDataTypes.MOD32, MBusDataTypes.INT32, 4), (ModbusDataTypes.FLOAT, MBusDataTypes.REAL32, 4),
                (ModbusDataTypes.INT48, MBusDataTypes.INT48, 6), (ModbusDataTypes.UINT48, MBusDataTypes.INT48, 6),
                (ModbusDataTypes.MOD48, MBusDataTypes.INT48, 6), (ModbusDataTypes.INT64, MBusDataTypes.INT64, 8),
                (ModbusDataTypes.UINT64, MBusDataTypes.INT64, 8), (ModbusDataTypes.MOD64, MBusDataTypes.INT64, 8)
            };

            foreach (var (modbus, mbus, data) in expected)
            {
                properties.ModbusDT = modbus;
                Assert.Equal(mbus, properties.MBusDT);
                Assert.Equal(1 + 1 + data, properties.Length);
            }
        }

        [Fact]
        public void StorageTariffAndSubUnitAddDifes()
        {
            ObjectProperties properties = Object();

            // The DIF holds the lowest storage bit; each DIFE four more.
            properties.Storage = 1;
            Assert.Equal(4, properties.Length);
            // Storage 2 is binary 10 and needs one DIFE, giving 5. Storage 32 is binary 100000,
            // six bits: one in the DIF, four in the first DIFE and one in a second, giving 6.
            // Storage 2^41−1 fills the DIF bit plus ten DIFEs of four bits each.
            properties.Storage = 2;
            Assert.Equal(5, properties.Length);
            properties.Storage = 32;
            Assert.Equal(6, properties.Length);
            properties.Storage = 2199023255551;
            Assert.Equal(1 + 10 + 1 + 2, properties.Length);

            properties.Storage = 0;
            // The lengths imply two tariff bits per DIFE. Tariff 4 (three bits) needs two DIFEs,
            // and 2^20−1 (twenty bits) needs ten.
            properties.Tariff = 4;
            Assert.Equal(6, properties.Length);
            properties.Tariff = 1048575;
            Assert.Equal(14, properties.Length);

            properties.Tariff = 0;
            // The lengths imply one subunit bit per DIFE. Subunit 2 (two bits) needs two DIFEs,
            // and 1023 (ten bits) needs ten.
            properties.SubUnit = 2;
            Assert.Equal(6, properties.Length);
            properties.SubUnit = 1023;
            Assert.Equal(14, properties.Length);
        }

        [Fact]
        public void OutOfRangeEncodingValuesAreDropped()
        {
            ObjectProperties properties = Object();

            // Each value is one past what ten DIFEs can hold: 2^41, 2^20 and 2^10.
            properties.Storage = 2199023255552;
            properties.Tariff = 1048576;
            properties.SubUnit = 1024;

            Assert.Equal(0ul, properties.Storage);
            Assert.Equal(0u, properties.Tariff);
            Assert.Equal(0, properties.SubUnit);
            Assert.Equal(4, properties.Length);
        }
    }
}
