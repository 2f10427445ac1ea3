/*
 * Base for tree nodes with children. It keeps an observable list of child branches, one of leaves,
 * and the settings object shown for the node. Subclasses override Save, AllowNewNode and
 * InvalidProperties, whose defaults here give an empty Branch element, true, and no problems.
 */
using Piigab.Wpf.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Modbus2MBusConfig.Misc;

namespace Modbus2MBusConfig
{
    public abstract class BranchNode : BaseNode
    {
        private BaseProperties properties;
        private ObservableCollection<BranchNode> branches = new ObservableCollection<BranchNode>();
        private ObservableCollection<LeafNode> leaves = new ObservableCollection<LeafNode>();

        public BranchNode(string header, System.Windows.Media.Imaging.BitmapImage image)
            : base(header, image)
        { }

        public BranchNode(string header, System.Windows.Media.Imaging.BitmapImage image, BaseNode parent)
            : base(header, image, parent)
        { }

        public override XElement Save()
        {
            return new XElement("Branch");
        }

        protected virtual XAttribute[] FetchAttributes()
        {
            List<XAttribute> attributes = new List<XAttribute>();
            // Uses reflection to write every public property of the settings object as an
            // attribute of the same name, a null value as an empty one; Properties must be set
            // first.
            foreach (PropertyInfo p in properties.GetType().GetProperties())
            {
                attributes.Add(new XAttribute(p.Name, p.GetValue(properties, null) ?? ""));
            }
            return attributes.ToArray();
        }

        public virtual bool AllowNewNode()
        {
            return true;
        }

        public virtual InvalidProperty[] InvalidProperties()
        {
            return new InvalidProperty[0];
        }

        /// <summary>
        /// Matches headers exactly and searches only direct children. The indexer below returns the
        /// first match, or null when none exists.
        /// </summary>
        public bool ExistSubBranch(string header)
        {
            foreach(BranchNode bn in branches)
            {
                if (bn.Header == header) return true;
            }
            return false;
        }

        public BranchNode this[string header]
        {
            get { 
                foreach (BranchNode bn in branches)
                {
                    if (bn.Header == header) return bn;
                }
                return null;
            }
        }
        
        public ObservableCollection<BranchNode> Branches
        {
            get { return branches; }
        }

        public ObservableCollection<LeafNode> Leaves
        {
            get { return leaves; }
        }

        public BaseProperties Properties
        {
            get { return properties; }
            set { properties = value; }
        }
    }
}
