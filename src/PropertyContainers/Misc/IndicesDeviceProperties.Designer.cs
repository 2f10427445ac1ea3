namespace Modbus2MBusConfig.PropertyContainers.Misc {
    using System;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class IndicesDeviceProperties {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IndicesDeviceProperties() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Modbus2MBusConfig.PropertyContainers.Misc.IndicesDeviceProperties", typeof(IndicesDeviceProperties).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccessNumber {
            get {
                return ResourceManager.GetString("AccessNumber", resourceCulture);
            }
        }
        
        internal static string AccessNumberCategory {
            get {
                return ResourceManager.GetString("AccessNumberCategory", resourceCulture);
            }
        }
        
        internal static string AccessNumberDescription {
            get {
                return ResourceManager.GetString("AccessNumberDescription", resourceCulture);
            }
        }
        
        internal static string Base {
            get {
                return ResourceManager.GetString("Base", resourceCulture);
            }
        }
        
        internal static string BaseCategory {
            get {
                return ResourceManager.GetString("BaseCategory", resourceCulture);
            }
        }
        
        internal static string BaseDescription {
            get {
                return ResourceManager.GetString("BaseDescription", resourceCulture);
            }
        }
        
        internal static string ComSettings {
            get {
                return ResourceManager.GetString("ComSettings", resourceCulture);
            }
        }
        
        internal static string ComSettingsCategory {
            get {
                return ResourceManager.GetString("ComSettingsCategory", resourceCulture);
            }
        }
        
        internal static string ComSettingsDescription {
            get {
                return ResourceManager.GetString("ComSettingsDescription", resourceCulture);
            }
        }
        
        internal static string DeviceId {
            get {
                return ResourceManager.GetString("DeviceId", resourceCulture);
            }
        }
        
        internal static string DeviceIdCategory {
            get {
                return ResourceManager.GetString("DeviceIdCategory", resourceCulture);
            }
        }
        
        internal static string DeviceIdDescription {
            get {
                return ResourceManager.GetString("DeviceIdDescription", resourceCulture);
            }
        }
        
        internal static string FloatMode {
            get {
                return ResourceManager.GetString("FloatMode", resourceCulture);
            }
        }
        
        internal static string FloatModeCategory {
            get {
                return ResourceManager.GetString("FloatModeCategory", resourceCulture);
            }
        }
        
        internal static string FloatModeDescription {
            get {
                return ResourceManager.GetString("FloatModeDescription", resourceCulture);
            }
        }
        
        internal static string IdNumber {
            get {
                return ResourceManager.GetString("IdNumber", resourceCulture);
            }
        }
        
        internal static string IdNumberCategory {
            get {
                return ResourceManager.GetString("IdNumberCategory", resourceCulture);
            }
        }
        
        internal static string IdNumberDescription {
            get {
                return ResourceManager.GetString("IdNumberDescription", resourceCulture);
            }
        }
        
        internal static string InitFunction {
            get {
                return ResourceManager.GetString("InitFunction", resourceCulture);
            }
        }
        
        internal static string InitFunctionCategory {
            get {
                return ResourceManager.GetString("InitFunctionCategory", resourceCulture);
            }
        }
        
        internal static string InitFunctionDescription {
            get {
                return ResourceManager.GetString("InitFunctionDescription", resourceCulture);
            }
        }
        
        internal static string InitRegister {
            get {
                return ResourceManager.GetString("InitRegister", resourceCulture);
            }
        }
        
        internal static string InitRegisterCategory {
            get {
                return ResourceManager.GetString("InitRegisterCategory", resourceCulture);
            }
        }
        
        internal static string InitRegisterDescription {
            get {
                return ResourceManager.GetString("InitRegisterDescription", resourceCulture);
            }
        }
        
        internal static string IntReverse {
            get {
                return ResourceManager.GetString("IntReverse", resourceCulture);
            }
        }
        
        internal static string IntReverseCategory {
            get {
                return ResourceManager.GetString("IntReverseCategory", resourceCulture);
            }
        }
        
        internal static string IntReverseDescription {
            get {
                return ResourceManager.GetString("IntReverseDescription", resourceCulture);
            }
        }
        
        internal static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        internal static string LengthCategory {
            get {
                return ResourceManager.GetString("LengthCategory", resourceCulture);
            }
        }
        
        internal static string LengthDescription {
            get {
                return ResourceManager.GetString("LengthDescription", resourceCulture);
            }
        }
        
        internal static string Manufacturer {
            get {
                return ResourceManager.GetString("Manufacturer", resourceCulture);
            }
        }
        
        internal static string ManufacturerCategory {
            get {
                return ResourceManager.GetString("ManufacturerCategory", resourceCulture);
            }
        }
        
        internal static string ManufacturerDescription {
            get {
                return ResourceManager.GetString("ManufacturerDescription", resourceCulture);
            }
        }
        
        internal static string MaxRegisters {
            get {
                return ResourceManager.GetString("MaxRegisters", resourceCulture);
            }
        }
        
        internal static string MaxRegistersCategory {
            get {
                return ResourceManager.GetString("MaxRegistersCategory", resourceCulture);
            }
        }
        
        internal static string MaxRegistersDescription {
            get {
                return ResourceManager.GetString("MaxRegistersDescription", resourceCulture);
            }
        }
        
        internal static string Medium {
            get {
                return ResourceManager.GetString("Medium", resourceCulture);
            }
        }
        
        internal static string MediumCategory {
            get {
                return ResourceManager.GetString("MediumCategory", resourceCulture);
            }
        }
        
        internal static string MediumDescription {
            get {
                return ResourceManager.GetString("MediumDescription", resourceCulture);
            }
        }
        
        internal static string ModbusProtocol {
            get {
                return ResourceManager.GetString("ModbusProtocol", resourceCulture);
            }
        }
        
        internal static string ModbusProtocolCategory {
            get {
                return ResourceManager.GetString("ModbusProtocolCategory", resourceCulture);
            }
        }
        
        internal static string ModbusProtocolDescription {
            get {
                return ResourceManager.GetString("ModbusProtocolDescription", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NameCategory {
            get {
                return ResourceManager.GetString("NameCategory", resourceCulture);
            }
        }
        
        internal static string NameDescription {
            get {
                return ResourceManager.GetString("NameDescription", resourceCulture);
            }
        }
        
        internal static string PortNumber {
            get {
                return ResourceManager.GetString("PortNumber", resourceCulture);
            }
        }
        
        internal static string PortNumberCategory {
            get {
                return ResourceManager.GetString("PortNumberCategory", resourceCulture);
            }
        }
        
        internal static string PortNumberDescription {
            get {
                return ResourceManager.GetString("PortNumberDescription", resourceCulture);
            }
        }
        
        internal static string PrimaryAddress {
            get {
                return ResourceManager.GetString("PrimaryAddress", resourceCulture);
            }
        }
        
        internal static string PrimaryAddressCategory {
            get {
                return ResourceManager.GetString("PrimaryAddressCategory", resourceCulture);
            }
        }
        
        internal static string PrimaryAddressDescription {
            get {
                return ResourceManager.GetString("PrimaryAddressDescription", resourceCulture);
            }
        }
        
        internal static string SecondaryAddress {
            get {
                return ResourceManager.GetString("SecondaryAddress", resourceCulture);
            }
        }
        
        internal static string SecondaryAddressCategory {
            get {
                return ResourceManager.GetString("SecondaryAddressCategory", resourceCulture);
            }
        }
        
        internal static string SecondaryAddressDescription {
            get {
                return ResourceManager.GetString("SecondaryAddressDescription", resourceCulture);
            }
        }
        
        internal static string Signature {
            get {
                return ResourceManager.GetString("Signature", resourceCulture);
            }
        }
        
        internal static string SignatureCategory {
            get {
                return ResourceManager.GetString("SignatureCategory", resourceCulture);
            }
        }
        
        internal static string SignatureDescription {
            get {
                return ResourceManager.GetString("SignatureDescription", resourceCulture);
            }
        }
        
        internal static string SlaveAddress {
            get {
                return ResourceManager.GetString("SlaveAddress", resourceCulture);
            }
        }
        
        internal static string SlaveAddressCategory {
            get {
                return ResourceManager.GetString("SlaveAddressCategory", resourceCulture);
            }
        }
        
        internal static string SlaveAddressDescription {
            get {
                return ResourceManager.GetString("SlaveAddressDescription", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string StatusCategory {
            get {
                return ResourceManager.GetString("StatusCategory", resourceCulture);
            }
        }
        
        internal static string StatusDescription {
            get {
                return ResourceManager.GetString("StatusDescription", resourceCulture);
            }
        }
        
        internal static string TelegramVar {
            get {
                return ResourceManager.GetString("TelegramVar", resourceCulture);
            }
        }
        
        internal static string TelegramVarCategory {
            get {
                return ResourceManager.GetString("TelegramVarCategory", resourceCulture);
            }
        }
        
        internal static string TelegramVarDescription {
            get {
                return ResourceManager.GetString("TelegramVarDescription", resourceCulture);
            }
        }
        
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        internal static string VersionCategory {
            get {
                return ResourceManager.GetString("VersionCategory", resourceCulture);
            }
        }
        
        internal static string VersionDescription {
            get {
                return ResourceManager.GetString("VersionDescription", resourceCulture);
            }
        }
    }
}
