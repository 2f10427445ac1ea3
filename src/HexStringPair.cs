/*
 * HexStringPair holds a hex code string together with its value. It can be built straight from a
 * "hex value" string, and ToString joins the two parts back with a single space, so "0A Ten"
 * round-trips unchanged.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace Modbus2MBusConfig
{
    public class HexStringPair
    {
        string hex;
        string value;

        public HexStringPair(string hex, string value)
        {
            this.hex = hex;
            this.value = value;
        }

        public static implicit operator HexStringPair(string str)
        {
            // The string is split on single spaces. "0A Ten x" gives hex "0A" and value "Ten", and
            // the rest is dropped. A string with no space throws IndexOutOfRangeException.
            string[] strs = str.Split(' ');
            HexStringPair pair = new HexStringPair(strs[0], strs[1]);
            return pair;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", this.hex, this.value);
        }

        public string Hex
        {
            get
            {
                return this.hex;
            }
            set
            {
                this.hex = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
