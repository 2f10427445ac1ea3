/*
 * Holds one project's node tree, its XML file and title, and a clipboard used by copy, cut and
 * paste. Copy turns a branch into XML at once, so a later paste builds a new node from that
 * snapshot instead of reusing the original object. Cut only sets a flag, and the copied node is
 * removed from its parent on the next paste that places the copy. Add and paste pick the real
 * parent from the target's type, so objects end up in a device's telegram node. Save writes the
 * root's first branch to the current file and marks the project saved.
 */
using System.Xml.Linq;
using System.Linq;
using System.IO;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Project class
    /// </summary>
    public class Project: IProject
    {
        private FileInfo xmlFile;
        private string title;
        private RootNode root;
        private BaseNode copiedNode;
        private BaseNode selectedNode;
        /// <summary>
        /// XML snapshot taken at copy time; later edits to the copied node do not change what gets
        /// pasted.
        /// </summary>
        private XElement copiedXml;
        /// <summary>
        /// Set by Cut and cleared by the next paste that places the copy; while it is set, such a
        /// paste also removes copiedNode from its old parent.
        /// </summary>
        private bool isNodeCutOut;
        private bool severalNodesSelected;
        private Misc.ConfigurationParameters Parameters { get; set; }
        private bool saved = true;

        #region Constructors
        /// <summary>
        /// The Project constructor when a new project is created (NOT yet saved in any file!)
        /// </summary>
        /// <param name="parameters">The configuration parameters used by the project</param>
        public Project(Misc.ConfigurationParameters parameters)
        {
            root = new RootNode();
            title = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(17);  // "Untitled.xml";
            this.Parameters = parameters;
        }

        /// <summary>
        /// Project constructor used when an existing project (i.e. saved) is loaded
        /// </summary>
        /// <param name="xmlfile">The XML data file for the project</param>
        public Project(FileInfo xmlfile, Misc.ConfigurationParameters parameters)
        {
            this.xmlFile = xmlfile;
            this.title = this.xmlFile.Name;
            this.Parameters = parameters;

            // A zero-length file loads nothing and leaves root null.
            if (xmlfile.Length > 0)
            {
                XDocument xDoc = XDocument.Load(xmlfile.FullName);
                root = new RootNode(xDoc, parameters);
            }
        }
        #endregion

        #region Model operations
        #region Add node operation
        public void Add(BaseNode node)
        {
            if (node is BranchNode)
                AddBranchNode(node as BranchNode);
        }

        /// <summary>
        /// Adding a node to another node (maybe of a different type even)
        /// </summary>
        /// <param name="parent">The node that will get its node added</param>
        private void AddBranchNode(BranchNode parent)
        {
            // The parent is chosen by type. A channel gets a new device. A device, telegram or
            // object gets a new object, placed in the device's telegram node, in the telegram
            // itself, or in the object's own parent, so an object added to an object becomes its
            // sibling.
            if (parent is ChannelNode)
                parent.Branches.Add(new DeviceNode(parent, this.Parameters));
            else if (parent is DeviceNode)
            {
                DeviceNode dNode = parent as DeviceNode;
                dNode.TelegramNode.Branches.Add(new ObjectNode(dNode.TelegramNode));
            }
            else if (parent is TelegramNode)
                parent.Branches.Add(new ObjectNode(parent));
            else if (parent is ObjectNode)
            {
                BranchNode telegramNode = parent.Parent as BranchNode;
                telegramNode.Branches.Add(new ObjectNode(telegramNode));
            }
        }
        #endregion

        #region Copy node operation
        public void Copy(BaseNode node)  
        {
            if (node is BranchNode)
            {
                this.copiedXml = node.Save();
            }

            // copiedNode is stored for any node type, but Paste needs copiedXml, which only branch
            // nodes supply.
            this.copiedNode = node;
        }
        #endregion

        #region Cut node operation
        public void Cut(BaseNode node)
        {
            Copy(node);
            this.isNodeCutOut = true;
        }
        #endregion

        #region Paste node operation
        public void Paste(BaseNode parent)
        {
            // Nothing is pasted until a branch node has been copied or cut.
            if (this.copiedXml == null)
                return;

            if (parent is BranchNode)
                PasteAtBranchNode(parent as BranchNode);

            // The original is removed after the copy is added. If device A is cut and pasted into
            // channel B, a new device built from A's XML is added to B, and then A is removed from
            // its old channel. A target that PasteAtBranchNode adds nothing to keeps the cut
            // pending, so the original stays.
            if (this.isNodeCutOut && (parent is ChannelNode || parent is DeviceNode || parent is TelegramNode))  // Cut node earlier, NOW we have a parent node to paste it to 
            {
                RemoveCutOutNode();
                this.isNodeCutOut = false;
            }
        }

        private void PasteAtBranchNode(BranchNode parent)
        {
            if (parent is ChannelNode)
            {
                // The new device is built from the XML snapshot; its copied name is then replaced
                // by the result of AutomaticGenerateName.
                DeviceNode dNode = new DeviceNode(this.copiedXml, parent, this.Parameters);
                DeviceProperties dProps = dNode.Properties as DeviceProperties;
                dProps.Name = dProps.AutomaticGenerateName();
                parent.Branches.Add(dNode);
            }
            else if (parent is DeviceNode)
            {
                DeviceNode dNode = parent as DeviceNode;
                // A device cannot hold objects directly, so the pasted object is built and added
                // under the device's telegram node.
                ObjectNode oNode = new ObjectNode(this.copiedXml, dNode.TelegramNode);
                ObjectProperties oProps = oNode.Properties as ObjectProperties;
                oProps.Name = oProps.AutomaticGenerateName();

                dNode.TelegramNode.Branches.Add(oNode);
            }
            else if (parent is TelegramNode)
            {
                ObjectNode oNode = new ObjectNode(this.copiedXml, parent);
                ObjectProperties oProps = oNode.Properties as ObjectProperties;
                oProps.Name = oProps.AutomaticGenerateName();

                parent.Branches.Add(oNode);
            }
        }

        private void RemoveCutOutNode()
        {
            // The cut node is removed only while it still has a parent branch; its Parent link is
            // what locates the list to remove it from.
            if (this.copiedNode is BranchNode && this.copiedNode.Parent != null)
                (this.copiedNode.Parent as BranchNode).Branches.Remove(this.copiedNode as BranchNode);
        }
            #endregion

        #region Remove node operation
        public void Remove(BaseNode node)
        {
            // A node without a BranchNode parent is left in place.
            if (node.Parent != null && node.Parent is BranchNode)
            {
                (node.Parent as BranchNode).Branches.Remove(node as BranchNode);
            }
        }
        #endregion

        public void Save()
        {
            XDocument xDoc = new XDocument();
            xDoc.Declaration = new XDeclaration("1.0", "utf-8", "");
            
            xDoc.Add(new XComment("Comments"));

            // Only the root's first branch is written as the document element. The root must hold
            // at least one branch (First throws on an empty list), and xmlFile must be set, which
            // a new project gets only through SaveAs.
            XElement root = this.root.Branches.First().Save();
            xDoc.Add(root);
            xDoc.Save(this.xmlFile.FullName);

            // A new FileInfo is made so that Name and Length reflect the file just written, since
            // FileInfo caches its state.
            this.xmlFile = new FileInfo(this.xmlFile.FullName);
            this.title = this.xmlFile.Name;

            this.saved = true;
        }

        public void SaveAs(FileInfo file)
        {
            // Changes the target file before saving, so later Save calls write to this file and
            // the title follows its name.
            this.xmlFile = file;
            Save();
        }
        #endregion

        #region Project properties
        /// <summary>
        /// Get the XmlFile variable
        /// </summary>
        public FileInfo XmlFile { get { return this.xmlFile; } }

        /// <summary>
        /// Get the title of the project
        /// </summary>
        public string Title { get { return this.title; } }

        /// <summary>
        /// Gets the root node of the project
        /// </summary>
        public RootNode Root { get { return this.root; } }

        /// <summary>
        /// Gets a node that has been copied/cut-out(!)
        /// </summary>
        public BaseNode CopiedNode { get { return this.copiedNode; } }

        public BaseNode SelectedNode
        {
            get { return this.selectedNode; } 
            set { this.selectedNode = value; }
        }

        public bool Saved
        { 
            get { return this.saved; }
            set { this.saved = value; }
        }
        
        public bool SeveralNodesSelected
        {
            get { return this.severalNodesSelected; }
            set { this.severalNodesSelected = value; }
        }
        #endregion
    }
}
