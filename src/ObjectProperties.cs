/*
 * Holds one data object's meter-bus encoding and register settings. It loads them from a saved
 * element's attributes or fills defaults taken from the object's telegram and device, and it
 * writes them back as attributes. The VIB kind chooses which of three VIF slots the VIF property
 * reads and edits. Every setter that affects the encoding recomputes the read-only Length. Several
 * setters accept a value only within bounds and otherwise keep the old value without notice.
 */
using System.ComponentModel;
using System.Linq;
using Piigab.Wpf.Localization;
using System.Xml.Linq;
using System;
using System.Collections.Generic;

namespace Modbus2MBusConfig
{
    [TypeConverter(typeof(PropertySorter))]
    public class ObjectProperties : BaseProperties
    {
        /// <summary>
        /// Shared VIF tables, indexed by the hex code read from a file; a table that is left unset
        /// makes every loaded VIB of its kind fall back to that kind's default pair.
        /// </summary>
        private static HexStringPair[] vifs;
        private static HexStringPair[] vifFBs;
        private static HexStringPair[] vifFDs;
        /// <summary>
        /// Each VIB kind has its own default pair, which LookUpVIB falls back to for that kind's
        /// table.
        /// </summary>
        private HexStringPair defaultVIF = new HexStringPair("00", "Energy (Wh*0.001)");
        private HexStringPair defaultVIF_FB = new HexStringPair("00", "Energy (MWh*0.1)");
        private HexStringPair defaultVIF_FD = new HexStringPair("00", "Credit (currency*0.001)");

        /// <summary>
        /// Byte count of the encoded object, kept current by CalculateObjectLength and shown
        /// read-only through Length.
        /// </summary>
        private int length = 0;
        private readonly static HexStringPair[] modbusFunctions = new HexStringPair[]{
            new HexStringPair("3","Read holding register"),
            new HexStringPair("4","Read input register")
        };
        /// <summary>
        /// Same hex and text as the first modbusFunctions entry; saved elements refer to it by its
        /// hex part.
        /// </summary>
        private HexStringPair defaultModbusFunction = new HexStringPair("3", "Read holding register");

        #region Private Fields
        private byte objectId;
        private ushort deviceId;
        private string name;
        private byte telegramNr;
        private VIB vibSelection;
        private string vif;
        private string vifFB;
        private string vifFD;
        private ushort subUnit;
        private uint tariff;
        private ulong storage;
        private DifFunction function;
        private MBusDataTypes mbusDT;
        private string modbusFunction;
        private uint registerRead;
        private uint registerWrite;
        private ModbusDataTypes modbusDT;
        private float ratio;
        private float bias;
        #endregion

        public ObjectProperties() { }
        public ObjectProperties(BaseNode owner)
            : base(owner)
        {
            // Only the length is set here; ObjectNode calls DefaultValues afterwards to fill the
            // other fields.
            CalculateObjectLength();
        }
        public ObjectProperties(XElement xml, BaseNode owner)
            : base(xml, owner)
        {
            this.objectId = InitProperty<byte>("ObjectId", 0);
            this.deviceId = InitHexProperty<ushort>("DeviceId", 0);
            // Assigning through Name also copies the loaded name into the owner's header, and a
            // missing attribute keeps the current header.
            Name = InitProperty<string>("Name", owner.Header);
            this.telegramNr = InitProperty<byte>("TelegramNr", 1);
            // The VIF setter used inside LoadVIB computes a length before the function and data
            // type are loaded. The final CalculateObjectLength redoes it once every field is in
            // place.
            LoadVIB();
            this.subUnit = InitProperty<ushort>("SubUnit", 0);
            this.tariff = InitProperty<uint>("Tariff", 0);
            this.storage = InitProperty<ulong>("Storage", 0);
            this.function = InitHexToEnumProperty<DifFunction>("Function", DifFunction.Inst);
            this.mbusDT = InitHexToEnumProperty<MBusDataTypes>("MBusDT", MBusDataTypes.INT16);
            this.modbusFunction = LoadModbusFunction();
            this.registerRead = InitProperty<uint>("RegisterRead", 0);
            this.registerWrite = InitProperty<uint>("RegisterWrite", 0);
            // ModbusDT is stored by enum name, unlike Function and MBusDT, which are stored as hex
            // numbers.
            this.modbusDT = InitStringToEnumProperty<ModbusDataTypes>("ModbusDT", ModbusDataTypes.INT16);
            this.ratio = InitProperty<float>("Ratio", 0);
            this.bias = InitProperty<float>("Bias", 0);
            CalculateObjectLength();
        }

        private byte FetchObjectId()
        {
            int id = 1;
            foreach (ObjectNode item in (Owner.Parent as TelegramNode).Branches)
            {
                // The next id is one above the highest id among the telegram's objects, starting
                // at 1, so ids 1 and 4 give 5. The byte cast wraps 256 to 0, and setting the field
                // directly skips the ObjectId bounds.
                if (item.ObjectId >= id)
                    id = item.ObjectId + 1;
            }
            return (byte)id;
        }
        private ushort FetchDeviceID()
        {
            // Copies the device id from the grandparent device node, so the object must already
            // sit in a telegram inside a device.
            return ((Owner.Parent.Parent as DeviceNode).Properties as DeviceProperties).DeviceId;
        }
        
        public override void DefaultValues()
        {
            this.objectId = FetchObjectId();
            this.deviceId = FetchDeviceID();
            // The generated name uses the owner's current header and sibling count, and assigning
            // it also renames the owner.
            Name = AutomaticGenerateName();
            this.telegramNr = 1;
            DefaultVIB();
            this.subUnit = 0;
            this.tariff = 0;
            this.storage = 0;
            this.function = DifFunction.Inst;
            this.mbusDT = MBusDataTypes.INT16;
            this.modbusFunction = defaultModbusFunction.ToString();
            // DefaultRegister reads the device protocol. CalculateObjectLength runs last because
            // it depends on the VIB kind, function, data type, storage, tariff and sub-unit set
            // above.
            DefaultRegister();
            this.modbusDT = ModbusDataTypes.INT16;
            this.ratio = 0;
            this.bias = 0;
            CalculateObjectLength();
        }
        private void LoadVIB()
        {
            DefaultVIB();
            try
            {
                XAttribute vib = XML.Attribute("Vib");
                // "FB05" selects the FB kind and, with the prefix stripped, index 5 in VifFBs,
                // while "1A" with no prefix is index 26 in VIFs. The prefix is removed from the
                // attribute in the loaded element itself.
                if (vib.Value.Contains("FB"))
                {
                    this.vibSelection = VIB.VIF_FB;
                    vib.Value = vib.Value.Replace("FB", "");
                    VIF = LookUpVIB(vib, ObjectProperties.VifFBs, defaultVIF_FB).ToString();
                }
                else if (vib.Value.Contains("FD"))
                {
                    this.vibSelection = VIB.VIF_FD;
                    vib.Value = vib.Value.Replace("FD", "");
                    VIF = LookUpVIB(vib, ObjectProperties.VifFDs, defaultVIF_FD).ToString();
                }
                else
                {
                    this.vibSelection = VIB.VIF;
                    // vibSelection is set before VIF in every branch because the VIF setter stores
                    // into the slot of the current kind.
                    VIF = LookUpVIB(vib, ObjectProperties.VIFs, defaultVIF).ToString();
                }
            }
            catch
            {
                // A missing Vib attribute throws at vib.Value and leaves the defaults set by
                // DefaultVIB.
            }
        }
        private HexStringPair LookUpVIB(XAttribute vib, Object[] array, HexStringPair defaultValue)
        {
            try
            {
                // A code that does not parse as hex, or that lies outside the table, yields the
                // default pair that the caller passes for the table's kind.
                int index = int.Parse(vib.Value, System.Globalization.NumberStyles.HexNumber);
                return LookUpValue<HexStringPair>(index, array, defaultValue);
            }
            catch
            {
                return defaultValue;
            }

        }
        private string LoadModbusFunction()
        {
            // The attribute is read without a null check, so a loaded element must carry
            // ModbusFunction. Matching is exact text on Hex, so "4" picks the second entry and
            // "04" matches nothing and gives the default.
            XAttribute att = XML.Attribute("ModbusFunction");
            string mf = defaultModbusFunction.ToString();
            foreach (var item in ModbusFunctions)
            {
                if (item.Hex == att.Value)
                {
                    mf = item.ToString();
                    break;
                }
            }
            return mf;
        }

        private void DefaultVIB()
        {
            // All three slots are reset, so switching the VIB kind later shows that kind's default
            // pair.
            this.vibSelection = VIB.VIF;
            this.vif = defaultVIF.ToString();
            this.vifFB = defaultVIF_FB.ToString();
            this.vifFD = defaultVIF_FD.ToString();
        }
        private void DefaultRegister()
        {
            // The defaults equal the lower bounds the register setters pass for each protocol: 0
            // for JBus and 1 for Modbus.
            if (((Owner.Parent.Parent as DeviceNode).Properties as DeviceProperties).Protocol == Protocol.JBus)
            {
                this.registerRead = 0;
                this.registerWrite = 0;
            }
            else
            {
                this.registerRead = 1;
                this.registerWrite = 1;
            }
        }

        public override System.Collections.IEnumerable FetchProperties()
        {
            List<XAttribute> attributes = new List<XAttribute>();
            attributes.Add(new XAttribute("ObjectId", this.objectId));
            // DeviceId is written as uppercase hex of at least two digits, so 10 becomes "0A" and
            // 300 becomes "12C".
            attributes.Add(new XAttribute("DeviceId", this.deviceId.ToString("X2")));
            // The name is taken from the owner's header, which the Name setter keeps equal to
            // name.
            attributes.Add(new XAttribute("Name", Owner.Header));
            attributes.Add(new XAttribute("TelegramNr", this.telegramNr));
            attributes.Add(FetchVIB());
            attributes.Add(new XAttribute("SubUnit", this.subUnit));
            attributes.Add(new XAttribute("Tariff", this.tariff));
            attributes.Add(new XAttribute("Storage", this.storage));
            // Function and MBusDT are written as two-digit hex of the enum value, the form
            // InitHexToEnumProperty reads back.
            attributes.Add(new XAttribute("Function", ((int)this.function).ToString("X2")));
            attributes.Add(new XAttribute("MBusDT", ((int)this.mbusDT).ToString("X2")));
            // The stored display text is converted back to a HexStringPair so that only its hex
            // part is saved, the part LoadModbusFunction matches on load.
            attributes.Add(new XAttribute("ModbusFunction", ((HexStringPair)this.modbusFunction).Hex));
            attributes.Add(new XAttribute("RegisterRead", this.registerRead));
            attributes.Add(new XAttribute("RegisterWrite", this.registerWrite));
            // Written as the enum member name, which InitStringToEnumProperty parses on load.
            attributes.Add(new XAttribute("ModbusDT", this.modbusDT));
            attributes.Add(new XAttribute("Ratio", this.ratio));
            attributes.Add(new XAttribute("Bias", this.bias));
            return attributes.ToArray();
        }
        private XAttribute FetchVIB()
        {
            XAttribute vib = new XAttribute("Vib", defaultVIF.Value);
            try
            {
                // The FB and FD kinds put "FB" or "FD" before the code, the prefix LoadVIB strips
                // off again, so FB code "05" is saved as "FB05".
                if (this.vibSelection == VIB.VIF)
                    vib.Value = ((HexStringPair)VIF).Hex;
                else if (this.vibSelection == VIB.VIF_FB)
                    vib.Value = string.Format("{0}{1}", "FB", ((HexStringPair)VIF).Hex);
                else if (this.vibSelection == VIB.VIF_FD)
                    vib.Value = string.Format("{0}{1}", "FD", ((HexStringPair)VIF).Hex);
            }
            catch (Exception ex)
            {
                // A VIF text that cannot be converted to a HexStringPair stops the save with an
                // exception that names the VIB kind.
                throw new Exception("Invalid value of " + this.vibSelection.ToString(), ex);
            }

            return vib;
        }

        private void CalculateObjectLength()
        {
            int dib = Functions.DibLength((byte)this.function, (byte)this.mbusDT, this.storage, this.tariff, this.subUnit);
            // The FB and FD kinds take one more VIB byte for the prefix. With a 1-byte DIB and 2
            // data bytes, a plain VIF gives 4 and an FB one gives 5.
            int vib = this.vibSelection == VIB.VIF ? 1 : 2;
            int data = Functions.ObjectDataLength(this.mbusDT);
            this.length = dib + vib + data;
        }

        #region Properties Presentation

        [PropertyOrder(0)]
        public string Name
        {
            get { return name; }
            set
            {
                // Renaming also sets the owner's header, but only when the text actually differs.
                if (name != value)
                {
                    name = value;
                    Owner.Header = name;
                }
            }
        }
        [Browsable(false)]
        [PropertyOrder(1)]
        public ushort DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
        /// <summary>
        /// Shown read-only; a value is stored only when Functions.WithinLimits passes it for the
        /// bounds 0 and 100.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder(2)]
        public byte ObjectId { get { return objectId; } set { if (Functions.WithinLimits(value, 0, 100)) objectId = value; } }

        [ReadOnly(true)]
        [PropertyOrder(3)]
        public int Length { get { return length; } }

        [Browsable(false)]
        [PropertyOrder(4)]
        public byte TelegramNr
        {
            get { return telegramNr; }
        }
        [PropertyOrder(5)]
        public VIB VIB
        {
            get
            {
                return vibSelection;
            }
            set
            {
                // Each slot keeps its value, so switching back restores the earlier VIF choice;
                // only the byte count changes here.
                if (vibSelection != value)
                {
                    vibSelection = value;
                    CalculateObjectLength();
                }
            }
        }
        [TypeConverter(typeof(VIBLists))]
        [PropertyOrder(6)]
        public string VIF
        {
            get
            {
                // Any VIB value other than the three kinds reads as empty text.
                if (this.vibSelection == VIB.VIF)
                    return vif;
                else if (this.vibSelection == VIB.VIF_FB)
                    return vifFB;
                else if (this.vibSelection == VIB.VIF_FD)
                    return vifFD;
                else
                    return "";
            }
            set
            {
                // The value goes only into the slot of the current kind, so VIB must be set before
                // VIF to reach the intended slot.
                if (vibSelection == VIB.VIF)
                    this.vif = value;
                else if (vibSelection == VIB.VIF_FB)
                    this.vifFB = value;
                else if (vibSelection == VIB.VIF_FD)
                    this.vifFD = value;
                CalculateObjectLength();
            }
        }

        [PropertyOrder(7)]
        public ushort SubUnit
        {
            get { return this.subUnit; }
            set
            {
                // SubUnit, Tariff and Storage each drop a value that fails their WithinLimits
                // bounds and keep the old value and length.
                if (Functions.WithinLimits(value, 0, 1023))
                {
                    this.subUnit = value;
                    CalculateObjectLength();
                }
            }
        }

        [PropertyOrder(8)]
        public uint Tariff
        {
            get { return this.tariff; }
            set
            {
                if (Functions.WithinLimits(value, 0, 1048575))
                {
                    this.tariff = value;
                    CalculateObjectLength();
                }
            }
        }
        [PropertyOrder(9)]
        public ulong Storage
        {
            get { return this.storage; }
            set
            {
                if (Functions.WithinLimits(value, 0, 2199023255551))
                {
                    storage = value;
                    CalculateObjectLength();
                }
            }
        }

        [PropertyOrder(10)]
        public DifFunction Function
        {
            get { return this.function; }
            set
            {
                // There is no bounds check, so any function value is taken and the DIB length is
                // recomputed.
                this.function = value;
                CalculateObjectLength();
            }
        }

        [PropertyOrder(11)]
        public MBusDataTypes MBusDT
        {
            // There is no setter because the value follows ModbusDT, whose setter maps it through
            // Functions.ModbusToMBus.
            get { return this.mbusDT; }
        }
        [PropertyOrder(12)]
        [TypeConverter(typeof(ModbusFunctionsListConverter))]
        public string ModbusFunction
        {
            // Holds the display text of a pair; the save path turns it back into a pair to get the
            // hex.
            get { return this.modbusFunction; }
            set { this.modbusFunction = value; }
        }
        [PropertyOrder(13)]
        public uint RegisterRead
        {
            get { return registerRead; }
            set
            {
                // The accepted bounds follow the grandparent device's protocol, 0 to 65535 for
                // JBus and 1 to 65536 for Modbus.
                DeviceProperties props = ((Owner.Parent.Parent as DeviceNode).Properties as DeviceProperties);
                if (props.Protocol == Protocol.JBus && Functions.WithinLimits(value, 0, 65535))
                    registerRead = value;
                else if (props.Protocol == Protocol.Modbus && Functions.WithinLimits(value, 1, 65536))
                    registerRead = value;
            }
        }
        [PropertyOrder(14)]
        public uint RegisterWrite
        {
            get { return registerWrite; }
            set
            {
                // Same protocol-dependent bounds as RegisterRead.
                DeviceProperties props = ((Owner.Parent.Parent as DeviceNode).Properties as DeviceProperties);
                if (props.Protocol == Protocol.JBus && Functions.WithinLimits(value, 0, 65535))
                    registerWrite = value;
                else if (props.Protocol == Protocol.Modbus && Functions.WithinLimits(value, 1, 65536))
                    registerWrite = value;
            }
        }
        [PropertyOrder(15)]
        public ModbusDataTypes ModbusDT
        {
            get { return modbusDT; }
            set
            {
                modbusDT = value;
                // Changing the register type also changes the meter-bus type and with it the data
                // length, so the length is recomputed.
                mbusDT = Functions.ModbusToMBus(modbusDT);
                CalculateObjectLength();
            }
        }
        [Browsable(false)]
        [PropertyOrder(16)]
        public float Ratio { get { return ratio; } }
        [Browsable(false)]
        [PropertyOrder(17)]
        public float Bias { get { return bias; } }
        #endregion
        #region Properties Static
        public static HexStringPair[] VIFs
        {
            // Static, so one assignment serves every ObjectProperties instance.
            get { return ObjectProperties.vifs; }
            set { ObjectProperties.vifs = value; }
        }
        public static HexStringPair[] VifFBs
        {
            get { return ObjectProperties.vifFBs; }
            set { ObjectProperties.vifFBs = value; }
        }
        public static HexStringPair[] VifFDs
        {
            get { return ObjectProperties.vifFDs; }
            set { ObjectProperties.vifFDs = value; }
        }
        public static HexStringPair[] ModbusFunctions
        {
            // Fixed list of the two function pairs offered for selection and matched on load.
            get { return ObjectProperties.modbusFunctions; }
        }
        #endregion
    }
}
