/*
 * The enumerations of the model. DifFunction and MBusDataTypes hold the codes of the M-Bus DIF
 * function and data fields, which are saved as their hex value; the others are saved by name.
 */
namespace Modbus2MBusConfig
{
    public enum InvalidType { Error, Warning }

    /// <summary>
    /// Derived from the device's Base: Protocol counts registers from 0, PLC from 1.
    /// </summary>
    public enum Protocol { JBus, Modbus }

    public enum ModbusProtocol { RTU, TCP }

    public enum ModbusDataTypes { INT16, UINT16, INT32, UINT32, MOD32, FLOAT, INT48, UINT48, MOD48, INT64, UINT64, MOD64 }

    public enum VIB { VIF, VIF_FB, VIF_FD }

    public enum DifFunction { Inst = 0, Max = 1, Min = 2, Error = 3 }

    public enum MBusDataTypes { INT16 = 2, INT32 = 4, REAL32 = 5, INT48 = 6, INT64 = 7 }
}
