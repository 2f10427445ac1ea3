/*
 * Helpers shared by the nodes, the settings objects and the views: the range check of the setters,
 * the M-Bus length rules, the conversions between saved and edited forms, the conflict checks of the
 * nodes, and small WPF helpers for menus, drag and drop and text input.
 */
using Piigab.Wpf.Localization;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Modbus2MBusConfig
{
    public static class Functions
    {
        /// <summary>
        /// Matches DragEventArgs.GetPosition.
        /// </summary>
        public delegate Point GetPosition(IInputElement relativeTo);

        /// <summary>
        /// Matches the TryParse methods of the number types.
        /// </summary>
        public delegate bool TryParse<T>(string text, out T value);

        /// <summary>
        /// True when value lies within min and max, both included.
        /// </summary>
        public static bool WithinLimits(ulong value, ulong min, ulong max)
        {
            return value >= min && value <= max;
        }

        /// <summary>
        /// The Parity whose name starts with the given letter, the form FetchProperties saves.
        /// </summary>
        public static Parity CharToParity(string letter)
        {
            return Enum.GetValues(typeof(Parity)).Cast<Parity>().First(parity => parity.ToString().Substring(0, 1) == letter);
        }

        /// <summary>
        /// Bytes of the M-Bus data information block: the DIF holds the lowest storage bit, and each
        /// DIFE holds four more storage bits, two tariff bits and one sub-unit bit.
        /// </summary>
        public static int DibLength(byte function, byte dataField, ulong storage, uint tariff, ushort subUnit)
        {
            int length = 1;
            storage >>= 1;
            while (storage != 0 || tariff != 0 || subUnit != 0)
            {
                length++;
                storage >>= 4;
                tariff >>= 2;
                subUnit >>= 1;
            }
            return length;
        }

        public static int ObjectDataLength(MBusDataTypes type)
        {
            switch (type)
            {
                case MBusDataTypes.INT16: return 2;
                case MBusDataTypes.INT32:
                case MBusDataTypes.REAL32: return 4;
                case MBusDataTypes.INT48: return 6;
                case MBusDataTypes.INT64: return 8;
                default: return 0;
            }
        }

        /// <summary>
        /// The M-Bus type of the same byte width as the Modbus type.
        /// </summary>
        public static MBusDataTypes ModbusToMBus(ModbusDataTypes type)
        {
            switch (type)
            {
                case ModbusDataTypes.INT32:
                case ModbusDataTypes.UINT32:
                case ModbusDataTypes.MOD32: return MBusDataTypes.INT32;
                case ModbusDataTypes.FLOAT: return MBusDataTypes.REAL32;
                case ModbusDataTypes.INT48:
                case ModbusDataTypes.UINT48:
                case ModbusDataTypes.MOD48: return MBusDataTypes.INT48;
                case ModbusDataTypes.INT64:
                case ModbusDataTypes.UINT64:
                case ModbusDataTypes.MOD64: return MBusDataTypes.INT64;
                default: return MBusDataTypes.INT16;
            }
        }

        /// <summary>
        /// An error when the named register lies outside 0 to 65535 under JBus or 1 to 65536 under
        /// Modbus.
        /// </summary>
        public static InvalidProperty[] CheckRegisterOutsideBoundaries(BranchNode node, Protocol protocol, string propertyName)
        {
            ulong register = Convert.ToUInt64(PropertyValue(node, propertyName));
            if (protocol == Protocol.JBus && !WithinLimits(register, 0, 65535))
                return new InvalidProperty[] { new ErroredProperty(node.Properties, propertyName, ResourceLanguageHandler.getValue(2602)) };
            if (protocol == Protocol.Modbus && !WithinLimits(register, 1, 65536))
                return new InvalidProperty[] { new ErroredProperty(node.Properties, propertyName, ResourceLanguageHandler.getValue(2603)) };
            return new InvalidProperty[0];
        }

        /// <summary>
        /// A warning for every child of the node whose named property equals that of another child.
        /// </summary>
        public static InvalidProperty[] CheckForDuplication<T>(string propertyName, BranchNode node, string message)
        {
            List<InvalidProperty> list = new List<InvalidProperty>();
            foreach (BranchNode child in node.Branches)
            {
                T value = (T)PropertyValue(child, propertyName);
                if (node.Branches.Any(other => other != child && value.Equals((T)PropertyValue(other, propertyName))))
                    list.Add(new WarnedProperty(child.Properties, propertyName, message));
            }
            return list.ToArray();
        }

        private static object PropertyValue(BranchNode node, string propertyName)
        {
            return node.Properties.GetType().GetProperty(propertyName).GetValue(node.Properties, null);
        }

        /// <summary>
        /// An image for a menu item's icon.
        /// </summary>
        public static Image CreateImage(Uri uri)
        {
            return new Image { Source = new BitmapImage(uri) };
        }

        /// <summary>
        /// The container of the item, searched through the containers of every level.
        /// </summary>
        public static T SearchForItem<T>(ItemCollection items, ItemContainerGenerator generator, object item) where T : ItemsControl
        {
            foreach (object current in items)
            {
                T container = generator.ContainerFromItem(current) as T;
                if (container == null)
                    continue;
                if (current == item)
                    return container;
                T found = SearchForItem<T>(container.Items, container.ItemContainerGenerator, item);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The data item of type T of the element under the point, or null.
        /// </summary>
        public static T ItemAtLocation<T>(Visual element, Point point) where T : class
        {
            HitTestResult result = VisualTreeHelper.HitTest(element, point);
            for (DependencyObject hit = result == null ? null : result.VisualHit; hit != null; hit = VisualTreeHelper.GetParent(hit))
            {
                FrameworkElement frameworkElement = hit as FrameworkElement;
                if (frameworkElement != null && frameworkElement.DataContext is T)
                    return frameworkElement.DataContext as T;
            }
            return null;
        }

        /// <summary>
        /// Index of the grid row under the pointer, -1 if none.
        /// </summary>
        public static int RowIndex(GetPosition getPosition, DataGrid grid)
        {
            for (int i = 0; i < grid.Items.Count; i++)
            {
                DataGridRow row = grid.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                if (row != null && new Rect(row.RenderSize).Contains(getPosition(row)))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// True when the text the box would hold after the input parses and lies within min and max.
        /// </summary>
        public static bool CheckTextBoxInput<T>(TextBox textBox, TextCompositionEventArgs e, TryParse<T> tryParse, ulong min, ulong max)
        {
            string text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            T value;
            return tryParse(text, out value) && WithinLimits(Convert.ToUInt64(value), min, max);
        }
    }
}
