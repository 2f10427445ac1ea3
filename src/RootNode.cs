/*
 * Top of the configuration tree, holding exactly one ChannelNode. The empty constructor starts a
 * new configuration, and the other builds the channel from a loaded document.
 */
using Piigab.Wpf.Localization;
using System;
using System.Xml.Linq;
using Modbus2MBusConfig.Misc;

namespace Modbus2MBusConfig
{
    public class RootNode : BranchNode
    {
        private ChannelNode channelNode;

        public RootNode()
            : base("Root", new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Root.png")))
        {
            channelNode = new ChannelNode(this);
            Branches.Add(channelNode);
        }

        public RootNode(XDocument xml, ConfigurationParameters parameters)
            : base("Root", new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Root.png")))
        {
            // XDocument.Element only finds the root element, so the file's root must be named
            // Channel; otherwise null is passed on.
            XElement xmlRoot = xml.Element("Channel");
            channelNode = new ChannelNode(xmlRoot, this, parameters);
            Branches.Add(channelNode);
        }

        public ChannelNode ChannelNode
        {
            get { return channelNode; }
        }
    }
}
