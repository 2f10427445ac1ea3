/*
 * Base of all tree nodes: it holds the display header, the image and the parent link, and raises
 * PropertyChanged when the header changes so that bound views update. Links run upward only; the
 * header helpers walk them to build dotted names. Save is the hook each node type overrides to
 * write itself as XML.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows.Media.Imaging;


namespace Modbus2MBusConfig
{
    /// <summary>
    /// Base class for the "tree" models (like device, telegram, object etc.) 
    /// </summary>
    public abstract class BaseNode : INotifyPropertyChanged
    {
        private BitmapImage image = new BitmapImage();
        private string header = "";
        /// <summary>
        /// Upward link used by the name helpers; it is null at the top of the tree. Children are
        /// held by the subclasses.
        /// </summary>
        private BaseNode parent;

        /// <summary>
        /// Event interface to the PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Constructors
        /// <summary>
        /// "Base" node constructor (for node typess with NO *given* parent(!!) node)
        /// </summary>
        /// <param name="header">The display name of the node</param>
        /// <param name="image">The image displayed for the node</param>
        public BaseNode (string header, BitmapImage image)
        {
            this.header = header;
            this.image = image;
        }

        /// <summary>
        /// "Base" node constructor (for node types with *given* parent node)
        /// </summary>
        /// <param name="header">The display name of the node</param>
        /// <param name="image">The image displayed for the node</param>
        /// <param name="parent">The parent node for a certain node (type)</param>
        public BaseNode(string header, BitmapImage image, BaseNode parent)
        {
            this.header = header;
            this.image = image;
            this.parent = parent;
        }
        #endregion

        #region Node methods
        /// <summary>
        /// Get the full name of the header, i.e. like xyz.abc more than one component in the (header) name
        /// </summary>
        /// <returns>The node's (header) name</returns>
        public string GetFullHeaderName()
        {
            // Walks up to the top and puts each ancestor's header in front. For the chain Ch, D1,
            // Tg, T, called on T, the result is "Ch.D1.Tg.T".
            string name = header;
            for (BaseNode pNode = parent; pNode != null; pNode = pNode.parent)
                name = String.Format("{0}.{1}", pNode.header, name);

            return name;
        }

        /// <summary>
        /// Get the (full) header name to a specific parent node type
        /// </summary>
        /// <param name="parent">The parent node type which sets the "from" level of the header</param>
        /// <returns>A consequtive name of the header from a certain parent point and onwards</returns>
        public string GetHeaderToParent(Type parent)
        {
            // When this node is itself of the requested type, only its own header is returned.
            if (this.GetType() == parent)
                return header;

            string headername = header;
            BaseNode pNode = this.parent;
            // Walks up to the first ancestor of exactly the given type (GetType equality, so
            // subclasses do not match), and that ancestor's header becomes the first part. With T
            // in Tg under device D1, asking for the device type gives "D1.Tg.T". With no such
            // ancestor, the headers up to the top are returned.
            while (pNode != null && pNode.GetType() != parent)
            {
                headername = String.Format("{0}.{1}", pNode.header, headername);
                pNode = pNode.parent;
            }

            return pNode == null ? headername : String.Format("{0}.{1}", pNode.header, headername);
        }

        /// <summary>
        /// Get the full name of the node, i.e. the name of the node in full detail
        /// </summary>
        /// <returns>The full name of the node</returns>
        public virtual string GetFullHeader()
        {
            return this.header;
        }

        /// <summary>
        /// Saves the current node node and all subnodes if there where to be any.
        /// Default NOT implemented
        /// </summary>
        /// <returns>The base XElement that will keep all subnodes (if any such)</returns>
        public virtual XElement Save()
        {
            // The default writes an empty element named BaseNode; node types that hold data
            // override this.
            return new XElement("BaseNode");
        }

        /// <summary>
        /// The node name (header) and the class type as string (debugging purposes)
        /// </summary>
        /// <returns>The node's string presentation</returns>
        public override string ToString()
        {
            // The runtime type name followed by the header, such as the node's class name and then
            // "D1".
            return String.Format("{0} {1}", this.GetType().ToString(), header);
        }
        #endregion

        #region Node properties
        /// <summary>
        /// Header property
        /// </summary>
        public string Header
        {
            get { return header; }
            set 
            {
                // An equal value raises no event, so assigning the same header does not refresh
                // bindings.
                if (value != header)
                {
                    header = value;

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Header"));
                }
            }
        }
        
        /// <summary>
        /// (Node) image property
        /// </summary>
        public BitmapImage Image { get { return image; } }

        /// <summary>
        /// Parent node (if any, type of BaseNode)
        /// </summary>
        public BaseNode Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        #endregion
    }
}
