/*
 * Holds one device's settings, shows them in a property grid in the order set by PropertyOrder,
 * and converts them to and from the attributes of a Device XML element. New devices get their
 * values from DefaultValues. Loaded devices read each attribute back with a fallback default, and
 * FetchProperties writes them out again as hex codes or plain numbers. Choice lists are static
 * HexStringPair arrays. A selected item is stored as its display string and converted back to a
 * HexStringPair when its hex code is needed. Setters drop out-of-range values, and a change to the
 * id number, version or medium rebuilds the secondary address.
 */
using Modbus2MBusConfig.Misc;
using Piigab.Wpf.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Modbus2MBusConfig
{
    [TypeConverter(typeof(PropertySorter))]
    public class DeviceProperties : BaseProperties
    {
        // Offline Dropdowns
        private static HexStringPair[] mediums;
        private static HexStringPair[] initFunctions;
        private static HexStringPair[] bases;
        private static HexStringPair[] floatModes;
        private static HexStringPair[] intReverses;

        #region Default protocol for all the devices newly created value.
        /// <summary>
        /// DefaultValues copies this into modbusProtocol; the XML constructor passes its own RTU
        /// default to InitStringToEnumProperty instead.
        /// </summary>
        private ModbusProtocol defaultModbusProtocol = ModbusProtocol.RTU;
        #endregion

        // Main device informaction.
        private ushort deviceId;
        private string name;
        private int length;
        private ushort primaryAddress;
        private string idNumber;
        /// <summary>
        /// Exposed read-only and never written by FetchProperties.
        /// </summary>
        private const string manufacturer = "PII";
        private ushort version;
        private string medium;
        private string secondaryAddress;

        // Info loaded from the layer 7
        private byte accessNumber;
        private byte status;
        private ushort signature;
        private byte telegramVar;

        // Serial
        private uint portNumber;
        private Parity comSettings;
        private ushort slaveAddress;
        private string initFunction;
        private uint initRegister;
        /// <summary>
        /// The user never sets this directly: the Base setter derives it, and it decides which
        /// InitRegister range is accepted.
        /// </summary>
        private Protocol protocol;

        // Modbus conf
        private string theBase;

        // Values converters
        private string floatMode;
        private string intReverse;

        private ModbusProtocol modbusProtocol;
        /// <summary>
        /// Display strings of the two bases; the Base setter compares against jBus to choose
        /// Protocol.JBus.
        /// </summary>
        private static string jBus;
        private static string modbus;
        /// <summary>
        /// Fallbacks used by DefaultValues and by the loaders when an attribute is missing or its
        /// code is not in the list.
        /// </summary>
        private HexStringPair defaultMedium = new HexStringPair("0E", "Bus/System");
        private HexStringPair defaultInitFunction = new HexStringPair("3", "Read holding register");
        private HexStringPair defaultBase = new HexStringPair("0", "Protocol");
        private HexStringPair defaultFloatMode = new HexStringPair("0", "ABCD");
        private HexStringPair defaultIntReverse = new HexStringPair("0", "ABCD");
        /// <summary>
        /// Null after the parameterless constructor, so the PortNumber setter needs one of the
        /// other two constructors.
        /// </summary>
        private ConfigurationParameters Parameters { get; set; }

        /// <summary>
        /// Fills the fixed choice lists once; floatModes and intReverses share the same four byte
        /// orders, with codes 0 to 3.
        /// </summary>
        static DeviceProperties()
        {
            initFunctions = new HexStringPair[]
            {
                new HexStringPair("3", "Read holding register"),
                new HexStringPair("4", "Read input register")
            };


            // Bases can not be translated, until the logic change
            bases = new HexStringPair[]
            {
                new HexStringPair("0", "Protocol"),
                new HexStringPair("1", "PLC")
            };
            // Taken from the built array, so the strings match the ones LoadHexStringPair returns
            // for the same entries.
            jBus = bases[0].ToString();
            modbus = bases[1].ToString();

            floatModes = new HexStringPair[]
            {
                new HexStringPair("0", "ABCD"),
                new HexStringPair("1", "DCBA"),
                new HexStringPair("2", "CDAB"),
                new HexStringPair("3", "BADC")
            };

            intReverses = new HexStringPair[]
            {
                new HexStringPair("0", "ABCD"),
                new HexStringPair("1", "DCBA"),
                new HexStringPair("2", "CDAB"),
                new HexStringPair("3", "BADC")
            };
        }

        // Parameter is null for creating new configuracions
        public DeviceProperties()
        { }

        public DeviceProperties(BaseNode owner, ConfigurationParameters parameters) : base(owner)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// Fields are read in a dependent order: idNumber, version and medium must be set before
        /// UpdateSecondaryAddress. Name and Base go through their setters, so Owner.Header and
        /// protocol follow them. initRegister is assigned directly, so its protocol range check
        /// does not run here.
        /// </summary>
        public DeviceProperties(XElement xml, BaseNode owner, ConfigurationParameters parameters) : base(xml, owner)
        {
            Parameters = parameters;
            deviceId = InitHexProperty<byte>("DeviceId", 0);
            Name = InitProperty<string>("Name", owner.Header);
            primaryAddress = InitProperty<byte>("PrimaryAddress", 0);
            idNumber = InitProperty<string>("IdNumber", "00000000");
            version = InitHexProperty<byte>("Version", 0x10);
            medium = LookUpMedium().ToString();
            UpdateSecondaryAddress();
            portNumber = InitProperty<uint>("PortNumber", 0);
            // No fallback here: if the ComSettings attribute is missing, reading Value throws.
            comSettings = Functions.CharToParity(xml.Attribute("ComSettings").Value);
            slaveAddress = InitProperty<byte>("SlaveAddress", 1);
            initFunction = LoadHexStringPair("InitFunction", initFunctions, defaultInitFunction);
            initRegister = InitProperty<uint>("InitRegister", 0);
            Base = LoadHexStringPair("Base", bases, defaultBase);
            floatMode = LoadHexStringPair("FloatMode", floatModes, defaultFloatMode);
            intReverse = LoadHexStringPair("IntReverse", intReverses, defaultIntReverse);
            // This attribute holds the ModbusProtocol enum name, not the JBus/Modbus protocol
            // field, which the Base setter above has already derived.
            modbusProtocol = InitStringToEnumProperty<ModbusProtocol>("Protocol", ModbusProtocol.RTU);
        }

        #region XML File loaders (Node from XML file creation).
        /// <summary>
        /// Parses the Medium attribute as hex and looks it up in mediums; any failure, including a
        /// missing attribute, returns defaultMedium.
        /// </summary>
        private HexStringPair LookUpMedium()
        {
            try
            {
                int value = int.Parse(XML.Attribute("Medium").Value, NumberStyles.HexNumber);
                return LookUpValue<HexStringPair>(value, mediums, defaultMedium);
            }
            catch { return defaultMedium; }
        }

        private String LoadInitFunctions()
        {
            XAttribute hexValue = XML.Attribute("InitFunction");
            string name = defaultInitFunction.ToString();
            foreach (HexStringPair pair in initFunctions)
            {
                if (pair.Hex == hexValue.Value)
                {
                    name = pair.ToString();
                    break;
                }
            }
            return name;
        }

        private String LoadFloatMode()
        {
            XAttribute hexValue = XML.Attribute("FloatMode");
            string name = defaultFloatMode.ToString();
            foreach (HexStringPair pair in floatModes)
            {
                if (pair.Hex == hexValue.Value)
                {
                    name = pair.ToString();
                    break;
                }
            }
            return name;
        }

        /// <summary>
        /// Maps a stored hex code back to the display string of the matching entry by exact string
        /// comparison; a missing attribute or an unmatched code gives the default. For example
        /// FloatMode "2" yields the CDAB entry, but "02" matches nothing and falls back to ABCD.
        /// </summary>
        private String LoadHexStringPair(string attribute, HexStringPair[] array, HexStringPair defaultValue)
        {
            XAttribute hexValue = XML.Attribute(attribute);
            string name = defaultValue.ToString();
            if (hexValue != null)
            {
                foreach (HexStringPair pair in array)
                {
                    if (pair.Hex == hexValue.Value)
                    {
                        name = pair.ToString();
                        break;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// The branch count applies only when the owner's parent is a ChannelNode; any other parent
        /// gives 0. The count is taken at the moment DefaultValues runs.
        /// </summary>
        private byte InitDeviceId()
        {
            // Valor inicial del ID = Número de ramas en el canal (el primero será 0)
            return (Owner.Parent is ChannelNode) ? (byte)((Owner.Parent as ChannelNode).Branches.Count) : (byte)0;
        }
        #endregion

        #region Configuration's default parameters for new instances.
        /// <summary>
        /// Sets every field for a fresh device. idNumber and version must come before
        /// UpdateSecondaryAddress. Base goes through its setter, so protocol ends up as JBus for
        /// the default base.
        /// </summary>
        public override void DefaultValues()
        {
            deviceId = InitDeviceId();
            Name = AutomaticGenerateName();
            primaryAddress = 0;
            idNumber = AutomaticGenerateIdentification().ToString();
            version = 0x10;
            medium = defaultMedium.ToString();
            UpdateSecondaryAddress();
            accessNumber = 0x00;
            status = 0x00;
            signature = 0x00;
            telegramVar = 0x00;
            portNumber = 0;
            comSettings = Parity.None;
            slaveAddress = 0x01;
            initFunction = defaultInitFunction.ToString();
            initRegister = 0;
            protocol = Protocol.JBus;
            Base = defaultBase.ToString();
            floatMode = defaultFloatMode.ToString();
            intReverse = defaultIntReverse.ToString();

            // Set default modbus protocol
            modbusProtocol = defaultModbusProtocol;
        }

        /// <summary>
        /// Builds an eight-digit number from the parent's branch count: with 2 branches it gives
        /// 10000000 + 2 + 1 = 10000003. The owner's parent must be a BranchNode.
        /// </summary>
        private uint AutomaticGenerateIdentification()
        {
            BranchNode parent = Owner.Parent as BranchNode;
            return (uint)(10000000 + parent.Branches.Count + 1);
        }
        #endregion

        #region Configuration file generation ...
        /// <summary>
        /// Writes one attribute per setting in a fixed order. List choices are converted to
        /// HexStringPair and written as their hex code, byte-sized values as two hex digits, and
        /// other numbers in decimal. Name comes from Owner.Header, which the Name setter keeps in
        /// step. AccessNumber is always written as "00".
        /// </summary>
        public override IEnumerable FetchProperties()
        {
            List<XAttribute> list = new List<XAttribute>
            {
                new XAttribute("DeviceId", deviceId.ToString("X2")),
                new XAttribute("Name", Owner.Header),
                new XAttribute("PrimaryAddress", primaryAddress),
                new XAttribute("IdNumber", idNumber),
                new XAttribute("Version", version.ToString("X2"))
            };

            HexStringPair pair = (HexStringPair)medium;
            list.Add(new XAttribute("Medium", pair.Hex));
            list.Add(new XAttribute("AccessNumber", "00"));
            list.Add(new XAttribute("Status", status.ToString("X2")));
            list.Add(new XAttribute("Signature", signature.ToString("X2")));
            list.Add(new XAttribute("TelegramVar", telegramVar.ToString("X2")));
            list.Add(new XAttribute("PortNumber", portNumber));
            // Keeps only the first letter of the Parity name, so Parity.Even becomes "E"; the XML
            // constructor restores it with Functions.CharToParity. All five Parity names start
            // with different letters.
            list.Add(new XAttribute("ComSettings", comSettings.ToString().Substring(0, 1)));
            list.Add(new XAttribute("SlaveAddress", slaveAddress));
            pair = (HexStringPair)initFunction;
            list.Add(new XAttribute("InitFunction", pair.Hex));
            list.Add(new XAttribute("InitRegister", initRegister));
            pair = (HexStringPair)theBase;
            list.Add(new XAttribute("Base", pair.Hex));
            pair = (HexStringPair)floatMode;
            list.Add(new XAttribute("FloatMode", pair.Hex));
            pair = (HexStringPair)intReverse;
            list.Add(new XAttribute("IntReverse", pair.Hex));
            // Written as the enum name, which the XML constructor reads back with
            // InitStringToEnumProperty.
            list.Add(new XAttribute("Protocol", modbusProtocol));

            return list.ToArray();
        }

        /// <summary>
        /// Asks every telegram child to recompute its length and stores the sum. The owner must be
        /// a DeviceNode whose branches are all TelegramNodes.
        /// </summary>
        private void CalculateTelegramsLength()
        {
            int sum = 0;
            foreach (BranchNode branch in (Owner as DeviceNode).Branches)
            {
                TelegramProperties properties = (branch as TelegramNode).Properties as TelegramProperties;
                properties.CalculateLength();
                sum += properties.Length;
            }
            Length = sum;
        }
        #endregion

        /// <summary>
        /// Joins the id number, the fixed "4129", the version as two hex digits and the medium's
        /// hex code with dots. For example id "10000003", version 0x10 and medium "0E" give
        /// "10000003.4129.10.0E".
        /// </summary>
        private void UpdateSecondaryAddress()
        {
            HexStringPair pair = (HexStringPair)medium;
            secondaryAddress = String.Format("{0}.{1}.{2}.{3}", idNumber, "4129", version.ToString("X2"), pair.Hex);
        }

        #region Getters & setters for each one of the Device's XML tag ...
        // Here starts device exposed properties (visible at PropertyGrid)
        [PropertyOrder(0)]
        public string Name
        {
            get { return name; }
            // Also renames the tree node, so the header and the saved Name stay equal.
            set { if (name != value) { name = value; Owner.Header = name; } }
        }

        [ReadOnly(true)]
        [PropertyOrder(1)]
        public int Length
        {
            // Recomputed from the telegrams on every read; only that calculation uses the private
            // setter.
            get { CalculateTelegramsLength(); return length; }
            private set { length = value; }
        }

        [Browsable(false)]
        [PropertyOrder(2)]
        public ushort DeviceId
        {
            get { return deviceId; }
            // Values rejected by Functions.WithinLimits are dropped silently and the previous
            // value stays, as in the other range-checked setters below.
            set { if (Functions.WithinLimits(value, 0, 255))  deviceId = value; }
        }

        [PropertyOrder(3)]
        public ushort PrimaryAddress
        {
            get { return primaryAddress; }
            set { if (Functions.WithinLimits(value, 0, 250))  primaryAddress = value; }
        }

        [PropertyOrder(4)]
        public string IdNumber
        {
            get { return idNumber; }
            set 
            {   
                uint IdNumberValue;
                // Text that is not a number or is above 99999999 is ignored. An accepted value is
                // stored padded to eight digits, so "42" becomes "00000042", and then the
                // secondary address is rebuilt.
                if (uint.TryParse(value, out IdNumberValue) && Functions.WithinLimits(IdNumberValue, 0, 99999999))
                {
                    idNumber = IdNumberValue.ToString("D8");
                    UpdateSecondaryAddress();
                }
            }
        }

        [PropertyOrder(5)]
        public string Manufacturer {
            get { return manufacturer; }
        }

        [PropertyOrder(6)]
        public ushort Version
        {
            get { return version; }
            set
            {
                // Only versions 0x10 to 0x1F are taken, which keeps the version at exactly two hex
                // digits in the secondary address.
                if (Functions.WithinLimits(value, 0x10, 0x1F))
                {
                    version = value;
                    UpdateSecondaryAddress();
                }
            }
        }

        [TypeConverter(typeof(MediumListConverter))]
        [PropertyOrder(7)]
        public string Medium
        {
            get { return medium; }
            // The value is not checked, but it must convert to HexStringPair, because
            // UpdateSecondaryAddress casts it right away.
            set { medium = value; UpdateSecondaryAddress(); }
        }

        [PropertyOrder(8)]
        public string SecondaryAddress
        {
            get { return secondaryAddress; }
        }

        [Browsable(false)]
        [PropertyOrder(9)]
        public byte AccessNumber
        {
            get { return accessNumber; }
        }

        [Browsable(false)]
        [PropertyOrder(10)]
        public byte Status
        {
            get { return status; }
        }

        [Browsable(false)]
        [PropertyOrder(11)]
        public ushort Signature
        {
            get { return signature; }
        }

        [Browsable(false)]
        [PropertyOrder(12)]
        public byte TelegramVar
        {
            get { return telegramVar; }
            set { telegramVar = value; }
        }

        [PropertyOrder(13)]
        public uint PortNumber
        {
            get { return portNumber; }
            set
            {
                // The upper limit comes from the configuration's MaxPortNumber.
                if (Functions.WithinLimits(value, 0, Parameters.MaxPortNumber))
                    portNumber = value;
            }
        }

        [PropertyOrder(14)]
        public ushort SlaveAddress
        {
            get { return slaveAddress; }
            // Accepted slave addresses run from 1 to 247.
            set { if (Functions.WithinLimits(value, 0x01, 247)) slaveAddress = value; }
        }

        [PropertyOrder(15)]
        public Parity ComSettings
        {
            get { return comSettings; }
            set { comSettings = value; }
        }

        [TypeConverter(typeof(ModbusInitFunctionsListConverter))]
        [PropertyOrder(16)]
        public string InitFunction
        {
            get { return initFunction; }
            set { initFunction = value; }
        }

        [PropertyOrder(17)]
        public uint InitRegister
        {
            get { return initRegister; }
            set
            {
                // Reads Protocol from the owning DeviceNode's properties, so the allowed range
                // follows the current Base: JBus accepts 0 to 0xFFFF and Modbus accepts 1 to
                // 65536. For example, 0 is dropped under Modbus and 65536 is dropped under JBus.
                DeviceProperties properties = ((Owner as DeviceNode).Properties as DeviceProperties);
                if (properties.Protocol == Protocol.JBus && Functions.WithinLimits(value, 0, 0xFFFF))
                    initRegister = value;
                else if (properties.Protocol == Protocol.Modbus && Functions.WithinLimits(value, 1, 65536))
                    initRegister = value;
            }
        }

        [Browsable(false)]
        [PropertyOrder(19)]
        public Protocol Protocol
        {
            get { return protocol; }
        }

        [TypeConverter(typeof(BaseListConverter))]
        [PropertyOrder(20)]
        public string Base
        {
            get { return theBase; }
            // Any base other than the jBus string, including a value not in the list, sets
            // Protocol.Modbus.
            set { if (theBase != value) { theBase = value; protocol = (theBase == jBus) ? Protocol.JBus : Protocol.Modbus; } }
        }

        [TypeConverter(typeof(FloatModeListConverter))]
        [PropertyOrder(21)]
        public string FloatMode
        {
            get { return floatMode; }
            set { floatMode = value; }
        }

        [TypeConverter(typeof(IntReverseListConverter))]
        [PropertyOrder(22)]
        public string IntReverse
        {
            get { return intReverse; }
            set { intReverse = value; }
        }

        [PropertyOrder(23)]
        public ModbusProtocol ModbusProtocol
        {
            get { return modbusProtocol; }
            set { modbusProtocol = value; }
        }

        // Static methods public to allow this configuration dll reuse
        public static HexStringPair[] Mediums
        {
            // Assigned from outside because the static constructor leaves it null; LookUpMedium
            // reads it.
            get { return mediums; }
            set { mediums = value; }
        }

        public static HexStringPair[] InitFunctions
        {
            get { return initFunctions; }
        }

        /// <summary>
        /// Exposes the bases list under another name.
        /// </summary>
        public static HexStringPair[] Offsets
        {
            get { return bases; }
        }

        public static HexStringPair[] FloatModes
        {
            get { return floatModes; }
        }

        public static HexStringPair[] IntReverses
        {
            get { return intReverses; }
        }
        #endregion
    }
}
