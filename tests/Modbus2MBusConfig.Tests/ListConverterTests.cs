/*
 * Checks the type converters behind the property grid's drop-down lists. Each converter must
 * report its standard values as supported and exclusive, and must offer exactly the static list
 * its property reads. VIBLists is the one converter that depends on the object being edited: it
 * chooses among the three VIF tables by the VIB of the instance in the context.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace Modbus2MBusConfig.Tests
{
    public class ListConverterTests
    {
        /// <summary>
        /// Only Instance carries anything. It is how a converter such as VIBLists reaches the
        /// object whose property is being edited.
        /// </summary>
        private class Context : ITypeDescriptorContext
        {
            public Context(object instance) { Instance = instance; }
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        private static object[] Offered(TypeConverter converter, object instance)
        {
            Context context = new Context(instance);
            // Requiring exclusive values means a converter that also allows free text fails here.
            Assert.True(converter.GetStandardValuesSupported(context));
            Assert.True(converter.GetStandardValuesExclusive(context));
            return converter.GetStandardValues(context).Cast<object>().ToArray();
        }

        [Fact]
        public void EachDevicePropertyOffersItsList()
        {
            // The static Mediums list is replaced with two known entries, so the comparison does
            // not depend on the ini file.
            DeviceProperties.Mediums = new[] { new HexStringPair("00", "Other"), new HexStringPair("01", "Oil") };
            DeviceProperties device = new DeviceProperties();

            // This converter is taken from Medium's property descriptor rather than constructed
            // directly. That also checks that the property is wired to it.
            Assert.Equal(DeviceProperties.Mediums, Offered(TypeDescriptor.GetProperties(device)["Medium"].Converter, device));
            Assert.Equal(DeviceProperties.InitFunctions, Offered(new ModbusInitFunctionsListConverter(), device));
            Assert.Equal(DeviceProperties.Offsets, Offered(new BaseListConverter(), device));
            Assert.Equal(DeviceProperties.FloatModes, Offered(new FloatModeListConverter(), device));
            Assert.Equal(DeviceProperties.IntReverses, Offered(new IntReverseListConverter(), device));
            Assert.Equal(ObjectProperties.ModbusFunctions, Offered(new ModbusFunctionsListConverter(), new ObjectProperties()));
        }

        [Fact]
        public void VifListFollowsTheObjectsVibKind()
        {
            // Each table holds one entry with a different text, so the assertion shows which table
            // was returned.
            ObjectProperties.VIFs = new[] { new HexStringPair("00", "Energy") };
            ObjectProperties.VifFBs = new[] { new HexStringPair("00", "EnergyFB") };
            ObjectProperties.VifFDs = new[] { new HexStringPair("00", "Credit") };
            ObjectProperties properties = new ObjectProperties();

            // A new ObjectProperties yields the plain VIF table before any VIB is set.
            Assert.Equal(ObjectProperties.VIFs, Offered(new VIBLists(), properties));
            properties.VIB = VIB.VIF_FB;
            Assert.Equal(ObjectProperties.VifFBs, Offered(new VIBLists(), properties));
            properties.VIB = VIB.VIF_FD;
            Assert.Equal(ObjectProperties.VifFDs, Offered(new VIBLists(), properties));
        }
    }
}
