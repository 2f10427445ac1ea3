/*
 * Tree node for one data object inside a telegram, whose settings live in an ObjectProperties
 * instance. A new node takes default values, while a loaded node reads them from its element.
 * Either way the node listens to the properties' Changed event to keep its header in step with the
 * name. Save turns the properties back into an "Object" element, and the properties at the end
 * forward values from the properties object.
 */
using System.Xml.Linq;
using System.Windows.Media.Imaging;
using Piigab.Wpf.Localization;
using System.Reflection;
using System.Collections.Generic;
using System;

namespace Modbus2MBusConfig
{
    public class ObjectNode : BranchNode
    {
        public ObjectNode(BaseNode parent)
            : base(ResourceLanguageHandler.getValue(2003),
            new BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Object.png")), parent)
        {
            Properties = new ObjectProperties(this);
            Properties.Changed += new BaseProperties.Action(properties_Changed);
            // DefaultValues runs last because it reads the parent telegram and the grandparent
            // device, and its Name assignment writes this node's header. Properties and the parent
            // chain must already be in place.
            Properties.DefaultValues();
        }
        public ObjectNode(XElement xml, BaseNode parent)
            : base(ResourceLanguageHandler.getValue(2003),
            new BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Object.png")), parent)
        {

            // There is no DefaultValues call here because the ObjectProperties XML constructor
            // reads every value from the element itself.
            Properties = new ObjectProperties(xml, this);
            Properties.Changed += new BaseProperties.Action(properties_Changed);
        }

        private void properties_Changed(PropertyInfo property)
        {
            // Only a change to Name matters, and the new header is that property's current value,
            // read by reflection.
            if (property.Name == "Name")
                this.Header = property.GetValue(Properties, null).ToString();
        }

        public override string GetFullHeader()
        {
            // The grandparent is the device, so a node named Obj_2 under device Dev1 yields
            // "Dev1.Obj_2".
            return string.Format("{0}.{1}", Parent.Parent.Header, Header);
        }

        public override XElement Save()
        {
            XElement xml = new XElement("Object");
            xml.Add(Properties.FetchProperties());
            return xml;
        }

        public override InvalidProperty[] InvalidProperties()
        {
            List<InvalidProperty> invalid = new List<InvalidProperty>();
            //Check registers
            DeviceProperties props = ((Parent.Parent as DeviceNode).Properties as DeviceProperties);
            // Both register fields are checked against the protocol of the device two levels up,
            // and the results of both checks are joined into one array.
            invalid.AddRange(Functions.CheckRegisterOutsideBoundaries(this, props.Protocol, "RegisterRead"));
            invalid.AddRange(Functions.CheckRegisterOutsideBoundaries(this, props.Protocol, "RegisterWrite"));
            return invalid.ToArray();
        }


        /********************* EqualsValues ***********************/
        public ushort DeviceID
        {
            get { return (Properties as ObjectProperties).DeviceId; }
            set { (Properties as ObjectProperties).DeviceId = value; }
        }
        public string Name
        {
            get { return (Properties as ObjectProperties).Name; }
        }
        public byte ObjectId
        {
            get { return (Properties as ObjectProperties).ObjectId; }
        }
        public uint ModbusRegister
        {
            get { return (Properties as ObjectProperties).RegisterRead; }
        }
        public ModbusDataTypes ModbusDataType
        {
            get { return (Properties as ObjectProperties).ModbusDT; }
        }
        public MBusDataTypes MBusDataType
        {
            get { return (Properties as ObjectProperties).MBusDT; }
        }

    }
}
