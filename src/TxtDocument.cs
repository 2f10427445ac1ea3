/*
 * Writes a channel's devices and their objects as plain text. Create walks each DeviceNode under
 * the channel and prints a bracketed section of key=value lines for it. It then prints a header
 * and one semicolon-separated line per ObjectNode in the device's telegram node. Section names and
 * keys come from ResourceLanguageHandler, so the output follows the active language.
 */
using Piigab.Wpf.Localization;
using System.IO;

namespace Modbus2MBusConfig
{
    public class TxtDocument
    {
        #region Properties
        private ChannelNode content;
        private FileInfo filePath;

        #endregion //Properties

        #region Constructors
        public TxtDocument(ChannelNode content, FileInfo filePath)
        {
            this.content = content;            
            this.filePath = filePath;
        }
        #endregion //Constructors

        #region Methods
        public void Create()
        {
            // File.AppendText creates the file if it is absent and otherwise writes after its
            // existing content, which stays in place; the writer is closed after the last device,
            // or by the using declaration when printing a device throws.
            using StreamWriter sw = File.AppendText(filePath.FullName);

            foreach (DeviceNode device in content.Branches)
            {
                PrintDevice(device, sw);
                sw.WriteLine("");

                PrintObjectHeader(sw);
                foreach (ObjectNode obj in device.TelegramNode.Branches)
                {
                    PrintObject(obj, sw);
                }
                sw.WriteLine("");
            }

            sw.Close();
        }
        #endregion //Methods


        private void PrintDevice(DeviceNode device, StreamWriter sw)
        {
            sw.WriteLine($"[{ResourceLanguageHandler.getValue(2001)}]");
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1703)}={device.Name}");
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1736)}={device.SlaveAddress}");
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1706)}={device.PrimaryAddress}");
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1757)}={device.SecondaryAddress}");
            // Offset is parsed as an integer before writing, so a non-numeric offset raises
            // FormatException and the export stops.
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1748)}={int.Parse(device.Offset)}");
        }


        private void PrintObjectHeader(StreamWriter sw)
        {
            sw.WriteLine($"[{ResourceLanguageHandler.getValue(2003)}]");
            // The column order here must match the field order written by PrintObject.
            sw.WriteLine($"{ResourceLanguageHandler.getValue(1906)};{ResourceLanguageHandler.getValue(1900)};Modbus Reg;Modbus DT;M-Bus DT");
        }

        private void PrintObject(ObjectNode obj, StreamWriter sw)
        {
            sw.WriteLine($"{obj.Name};{obj.ObjectId};{obj.ModbusRegister};{obj.ModbusDataType};{obj.MBusDataType}");
        }

    }
}
