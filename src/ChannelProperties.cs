using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Xml.Linq;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Channel properties class, for the channel node
    /// </summary>
    public class ChannelProperties : BaseProperties
    {
        #region Constructors
        /// <summary>
        /// The channel properties constructor
        /// </summary>
        public ChannelProperties()
            : base()
        {  }

        /// <summary>
        /// The channel properties constructor
        /// </summary>
        /// <param name="owner">The node that hold these property (and related nodes/properties)</param>
        public ChannelProperties(BaseNode owner)
            : base(owner)
        { }

        /// <summary>
        /// The channel properties constructor where properties are collected from the XML file
        /// </summary>
        /// <param name="xml">The xml file with channel node(s) in it</param>
        /// <param name="owner">The node that hold these property (and related nodes/properties)</param>
        public ChannelProperties(XElement xml, BaseNode owner)
            : base(xml, owner)
        { }
        #endregion
    }
}
