/*
 * Abstract tree node that adds only a constructor requiring a parent.
 */
namespace Modbus2MBusConfig
{
    public abstract class LeafNode : BaseNode
    {
        public LeafNode(string header, System.Windows.Media.Imaging.BitmapImage image, BaseNode parent)
            : base(header, image, parent)
        { }
    }
}
