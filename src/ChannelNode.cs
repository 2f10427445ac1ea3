/*
 * Tree node for the one channel under the root; its children are the devices. It saves itself as a
 * Channel element holding each device's own output, after stamping each device's id with its
 * position.
 */
using Modbus2MBusConfig.Misc;
using Piigab.Wpf.Localization;
using System;
using System.Xml.Linq;

namespace Modbus2MBusConfig
{
    public class ChannelNode : BranchNode
    {
        public ChannelNode(BaseNode parent)
            : base(ResourceLanguageHandler.getValue(2000), new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Channel.png")), parent)
        {
            Properties = new ChannelProperties(this);
        }

        /// <summary>
        /// Builds a device from each Device element of the channel.
        /// </summary>
        public ChannelNode(XElement xml, BaseNode parent, ConfigurationParameters parameters)
            : base(ResourceLanguageHandler.getValue(2000), new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Channel.png")), parent)
        {
            Properties = new ChannelProperties(xml, this);
            foreach (XElement device in xml.Elements("Device"))
                Branches.Add(new DeviceNode(device, this, parameters));
        }

        /// <summary>
        /// Each device's id is its position and DeviceId takes 0 to 255, so a channel holds at most
        /// 256 devices.
        /// </summary>
        public override bool AllowNewNode()
        {
            return Branches.Count < 256;
        }

        public override XElement Save()
        {
            XElement xml = new XElement("Channel");
            for (int i = 0; i < Branches.Count; i++)
            {
                DeviceNode device = Branches[i] as DeviceNode;
                device.DeviceID = (ushort)i;
                xml.Add(device.Save());
            }
            return xml;
        }
    }
}
