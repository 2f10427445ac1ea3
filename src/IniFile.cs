/*
 * Reads an ini file of [SECTION] headers and key=value lines; ReadSection gives a section's lines
 * as HexStringPairs in file order.
 */
using System.Collections.Generic;
using System.IO;

namespace Modbus2MBusConfig
{
    public class IniFile
    {
        private string[] lines;

        /// <summary>
        /// Throws when the file cannot be read.
        /// </summary>
        public IniFile(string path)
        {
            lines = File.ReadAllLines(path);
        }

        public HexStringPair[] ReadSection(string section)
        {
            List<HexStringPair> pairs = new List<HexStringPair>();
            bool inSection = false;
            foreach (string line in lines)
            {
                string text = line.Trim();
                int separator = text.IndexOf('=');
                if (text.StartsWith("[") && text.EndsWith("]"))
                    inSection = text.Substring(1, text.Length - 2) == section;
                else if (inSection && separator > 0)
                    pairs.Add(new HexStringPair(text.Substring(0, separator).Trim(), text.Substring(separator + 1).Trim()));
            }
            return pairs.ToArray();
        }
    }
}
