/*
 * Parameters kept in the settings file; Configuration writes and reads each public property as an
 * element of the same name.
 */
namespace Modbus2MBusConfig.Misc
{
    public class ConfigurationParameters
    {
        /// <summary>
        /// Highest TCP port a device accepts.
        /// </summary>
        public uint MaxPortNumber { get; set; } = 65535;
    }
}
