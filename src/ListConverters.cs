/*
 * Converters that give the property grid a fixed drop-down list for the settings that hold a
 * HexStringPair's text. The chosen pair is stored as its string by LocalizedPropertyDescriptor.
 */
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Each subclass supplies a HexStringPair array through List, and GetStandardValues wraps that
    /// array for the property grid. Because standard values are both supported and exclusive, the
    /// grid offers a drop-down and takes only entries from it. Most subclasses return a fixed table
    /// from DeviceProperties or ObjectProperties, while VIBLists picks its table from the edited
    /// object's VIB.
    /// </summary>
    public abstract class HexStringPairListConverter : StringConverter
    {
        /// <summary>
        /// The context is passed so a subclass can read the edited object; only VIBLists uses it.
        /// </summary>
        protected abstract HexStringPair[] List(ITypeDescriptorContext context);

        /// <summary>
        /// Returning true makes the grid show a drop-down for the property.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning true makes the list the only allowed values, so the grid takes no free
            // typed text.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // List runs on each request, so VIBLists follows the VIB value the object holds at
            // that moment.
            return new StandardValuesCollection(List(context));
        }
    }

    public class MediumListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return DeviceProperties.Mediums; }
    }

    public class ModbusInitFunctionsListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return DeviceProperties.InitFunctions; }
    }

    public class BaseListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return DeviceProperties.Offsets; }
    }

    public class FloatModeListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return DeviceProperties.FloatModes; }
    }

    public class IntReverseListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return DeviceProperties.IntReverses; }
    }

    public class ModbusFunctionsListConverter : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context) { return ObjectProperties.ModbusFunctions; }
    }

    /// <summary>
    /// The VIF table of the edited object's VIB kind.
    /// </summary>
    public class VIBLists : HexStringPairListConverter
    {
        protected override HexStringPair[] List(ITypeDescriptorContext context)
        {
            // VIF_FB and VIF_FD choose their own tables; VIF falls to the default case and gets
            // the plain VIF table.
            switch ((context.Instance as ObjectProperties).VIB)
            {
                case VIB.VIF_FB: return ObjectProperties.VifFBs;
                case VIB.VIF_FD: return ObjectProperties.VifFDs;
                default: return ObjectProperties.VIFs;
            }
        }
    }
}
