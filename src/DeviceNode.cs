/*
 * Tree node for one device. It owns a DeviceProperties object and one TelegramNode whose children
 * are the register objects. It saves itself as a Device element: the attributes come from the
 * properties, and the child elements are the objects' own output, each stamped with this device's
 * id first. It also checks the objects' registers, warning about overlaps and reporting start
 * addresses whose span would run past the top of the register space for the current protocol. Most
 * other members forward to DeviceProperties.
 */
using Modbus2MBusConfig.Misc;
using Piigab.Wpf.Localization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Modbus2MBusConfig
{
    public class DeviceNode : BranchNode
    {
        private TelegramNode telegramNode;

        /// <summary>
        /// A new device gets default settings and always starts with exactly one telegram branch.
        /// </summary>
        public DeviceNode(BaseNode parent, ConfigurationParameters parameters)
            : base(ResourceLanguageHandler.getValue(2001), new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Device.png")), parent)
        {
            Properties = new DeviceProperties(this, parameters);
            Properties.DefaultValues();
            telegramNode = new TelegramNode(this);
            Branches.Add(telegramNode);
        }

        /// <summary>
        /// Loads the settings from the Device element and passes the same element to TelegramNode
        /// to read its children; no defaults are applied.
        /// </summary>
        public DeviceNode(XElement xml, BaseNode parent, ConfigurationParameters parameters)
            : base(ResourceLanguageHandler.getValue(2001), new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Device.png")), parent)
        {
            Properties = new DeviceProperties(xml, this, parameters);
            telegramNode = new TelegramNode(xml, this);
            Branches.Add(telegramNode);
        }

        /// <summary>
        /// The TelegramNode has no element of its own; the objects' elements go directly under
        /// Device, after the attributes.
        /// </summary>
        public override XElement Save()
        {
            XElement xml = new XElement("Device");
            xml.Add(Properties.FetchProperties());
            foreach (ObjectNode objectNode in telegramNode.Branches)
            {
                // Stamped just before each save, so every saved object carries the device's
                // current id.
                objectNode.DeviceID = DeviceID;
                xml.Add(objectNode.Save());
            }
            return xml;
        }

        public override bool AllowNewNode()
        {
            return telegramNode.AllowNewNode();
        }

        /// <summary>
        /// Combines the InitRegister range check for the current protocol with the per-object
        /// overlap and end-of-range checks.
        /// </summary>
        public override InvalidProperty[] InvalidProperties()
        {
            List<InvalidProperty> list = new List<InvalidProperty>();

            DeviceProperties properties = Properties as DeviceProperties;
            list.AddRange(Functions.CheckRegisterOutsideBoundaries(this, properties.Protocol, "InitRegister"));
            list.AddRange(CheckForOverlappingRegisters());
            
            return list.ToArray();
        }

        /// <summary>
        /// Counts how many objects claim each 16-bit register, in a table indexed by register
        /// number. The 65540 slots leave room for a value starting at 65536 plus three following
        /// words.
        /// </summary>
        private InvalidProperty[] CheckForOverlappingRegisters()
        {
            Protocol protocol = (Properties as DeviceProperties).Protocol;
            List<InvalidProperty> list = new List<InvalidProperty>();
            int[] array = new int[65540];
            foreach (BranchNode telegramNode in Branches)
            {
                foreach (ObjectNode objectNode in telegramNode.Branches)
                {
                    ObjectProperties properties = objectNode.Properties as ObjectProperties;
                    // Each type marks the registers it spans: one for 16-bit types, two for 32-bit
                    // and float, three for 48-bit and four for 64-bit. Types not listed mark none.
                    switch (properties.ModbusDT)
                    {
                        case ModbusDataTypes.INT16:
                        case ModbusDataTypes.UINT16:
                            array[properties.RegisterRead] += 1; break;
                        case ModbusDataTypes.INT32:
                        case ModbusDataTypes.UINT32:
                        case ModbusDataTypes.MOD32:
                        case ModbusDataTypes.FLOAT:
                            array[properties.RegisterRead] += 1;
                            array[properties.RegisterRead + 1] += 1;
                            break;
                        case ModbusDataTypes.INT48:
                        case ModbusDataTypes.UINT48:
                        case ModbusDataTypes.MOD48:
                            array[properties.RegisterRead] += 1;
                            array[properties.RegisterRead + 1] += 1;
                            array[properties.RegisterRead + 2] += 1;
                            break;
                        case ModbusDataTypes.INT64:
                        case ModbusDataTypes.UINT64:
                        case ModbusDataTypes.MOD64:
                            array[properties.RegisterRead] += 1;
                            array[properties.RegisterRead + 1] += 1;
                            array[properties.RegisterRead + 2] += 1;
                            array[properties.RegisterRead + 3] += 1;
                            break;
                    }
                    
                    // The object's first two registers are tested after marking, and a 48- or
                    // 64-bit object's further ones below; an object is warned only when an earlier
                    // object already claimed them. Example: a UINT32 at 100 marks 100 and 101; an
                    // INT16 later at 101 raises slot 101 to 2 and gets the warning, while the
                    // UINT32 gets none.
                    if (array[properties.RegisterRead] > 1)
                    {
                        list.Add(new WarnedProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2608)));
                    }

                    if (array[properties.RegisterRead + 1] > 1)
                    {
                        list.Add(new WarnedProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2608)));
                    }

                    // The last spanned register may not pass 65535 under JBus or 65536 under
                    // Modbus, matching the InitRegister ranges. Example: a 64-bit value at 65533
                    // under JBus would cover 65533 to 65536 and is reported; at 65532 it ends at
                    // 65535 and passes.
                    bool isInt32 = (properties.ModbusDT == ModbusDataTypes.INT32 || properties.ModbusDT == ModbusDataTypes.UINT32 || properties.ModbusDT == ModbusDataTypes.MOD32 || properties.ModbusDT == ModbusDataTypes.FLOAT);
                    bool isInt48 = (properties.ModbusDT == ModbusDataTypes.INT48 || properties.ModbusDT == ModbusDataTypes.UINT48 || properties.ModbusDT == ModbusDataTypes.MOD48);
                    bool isInt64 = (properties.ModbusDT == ModbusDataTypes.INT64 || properties.ModbusDT == ModbusDataTypes.UINT64 || properties.ModbusDT == ModbusDataTypes.MOD64);
                    // A 48- or 64-bit object's further registers are tested like its first two.
                    if ((isInt48 || isInt64) && array[properties.RegisterRead + 2] > 1)
                        list.Add(new WarnedProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2608)));
                    if (isInt64 && array[properties.RegisterRead + 3] > 1)
                        list.Add(new WarnedProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2608)));
                    if (isInt32)
                    {
                        // Check limits
                        if (protocol == Protocol.JBus && properties.RegisterRead >= 65535)
                        {
                            // Running past the end is an error, unlike the overlap above, which is
                            // only a warning.
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2606)));
                        }
                        if (protocol == Protocol.Modbus && properties.RegisterRead >= 65536)
                        {
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2612)));
                        }
                    }
                    else if (isInt48)
                    {
                        // Check limits
                        if (protocol == Protocol.JBus && properties.RegisterRead >= 65534)
                        {
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2613)));
                        }
                        if (protocol == Protocol.Modbus && properties.RegisterRead >= 65535)
                        {
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2614)));
                        }
                    }
                    else if (isInt64)
                    {
                        // Check limits
                        if (protocol == Protocol.JBus && properties.RegisterRead >= 65533)
                        {
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2615)));
                        }
                        if (protocol == Protocol.Modbus && properties.RegisterRead >= 65534)
                        {
                            list.Add(new ErroredProperty(objectNode.Properties, "RegisterRead", ResourceLanguageHandler.getValue(2616)));
                        }
                    }
                }
            }
            return list.ToArray();
        }

        public ushort DeviceID
        {
            // Forwards to DeviceProperties, whose setter ignores ids outside its range.
            get { return (Properties as DeviceProperties).DeviceId; }
            set { (Properties as DeviceProperties).DeviceId = value; }
        }

        public TelegramNode TelegramNode
        {
            get { return telegramNode; }
        }

        public string Name
        {
            get { return (Properties as DeviceProperties).Name; }
        }

        public ushort SlaveAddress
        {
            get { return (Properties as DeviceProperties).SlaveAddress; }
            set { (Properties as DeviceProperties).SlaveAddress = value; }
        }

        public ushort PrimaryAddress
        {
            get { return (Properties as DeviceProperties).PrimaryAddress; }
        }

        public string SecondaryAddress
        {
            get { return (Properties as DeviceProperties).SecondaryAddress; }
        }

        public ModbusProtocol ModbusProtocol
        {
            get { return (Properties as DeviceProperties).ModbusProtocol; }
        }

        public uint PortNumber
        {
            // For RTU, every read writes 0 back through the range-checked setter before returning,
            // so the stored and saved port also become 0. Other protocols return the stored value
            // unchanged.
            get {
                if (this.ModbusProtocol.Equals(ModbusProtocol.RTU))
                {
                    (Properties as DeviceProperties).PortNumber = 0;

                    return (Properties as DeviceProperties).PortNumber;
                }
                return (Properties as DeviceProperties).PortNumber; 
            }  
        }

        public string Offset
        {
            // Hex code of the selected base, for example "0" for Protocol and "1" for PLC.
            get { return ((HexStringPair)(Properties as DeviceProperties).Base).Hex; }
        }
    }
}
