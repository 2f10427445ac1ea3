/*
 * Checks how the property grid sees the project's property classes. PropertySorter must return the
 * device and object properties in one exact order. Every property declared below BaseProperties
 * must be a LocalizedPropertyDescriptor with a non-empty English name, category and description.
 */
using System.ComponentModel;
using System.Linq;
using Piigab.Wpf.Localization;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class PropertyGridTests
    {
        private static string[] SortedNames(object properties)
        {
            // Both the context and the attribute filter are passed as null, and only the names are
            // compared.
            return new PropertySorter().GetProperties(null, properties, null).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
        }

        [Fact]
        public void SorterOrdersDevicePropertiesByPropertyOrder()
        {
            // The list is exact, so adding, dropping or reordering a property breaks this
            // assertion.
            Assert.Equal(new[] { "Name", "Owner", "Length", "DeviceId", "PrimaryAddress", "IdNumber", "Manufacturer", "Version",
                "Medium", "SecondaryAddress", "AccessNumber", "Status", "Signature", "TelegramVar", "PortNumber", "SlaveAddress",
                "ComSettings", "InitFunction", "InitRegister", "Protocol", "Base", "FloatMode", "IntReverse", "ModbusProtocol" },
                SortedNames(new DeviceProperties()));
        }

        [Fact]
        public void SorterOrdersObjectPropertiesByPropertyOrder()
        {
            Assert.Equal(new[] { "Name", "Owner", "DeviceId", "ObjectId", "Length", "TelegramNr", "VIB", "VIF", "SubUnit", "Tariff",
                "Storage", "Function", "MBusDT", "ModbusFunction", "RegisterRead", "RegisterWrite", "ModbusDT", "Ratio", "Bias" },
                SortedNames(new ObjectProperties()));
        }

        [Fact]
        public void EveryPropertyHasEnglishLabels()
        {
            // This class sets English itself instead of relying on another test class having done
            // so.
            ResourceLanguageHandler.InitLanguageHandler("English (English)");
            Assert.Contains("English (English)", ResourceLanguageHandler.AvailableLanguages);

            foreach (object properties in new object[] { new DeviceProperties(), new TelegramProperties(), new ObjectProperties() })
            {
                // Owner, declared on the abstract BaseProperties, is hidden and never labelled.
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(properties))
                {
                    if (property.ComponentType == typeof(BaseProperties))
                        continue;
                    Assert.IsType<LocalizedPropertyDescriptor>(property);
                    Assert.NotEqual("", property.DisplayName);
                    Assert.NotEqual("", property.Category);
                    Assert.NotEqual("", property.Description);
                }
            }
            // One label is compared against its actual English text, not just checked for being
            // non-empty.
            Assert.Equal("Primary address", TypeDescriptor.GetProperties(new DeviceProperties())["PrimaryAddress"].DisplayName);
        }
    }
}
