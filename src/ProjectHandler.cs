/*
 * Connects the project model to the GUI. Menu, tree and list handlers call its public methods,
 * which change the node tree of the current Project and then refresh the views and the status bar.
 * SetGuiViews must run before anything else, and NewProject or OpenProject must run before any
 * node operation, because the methods dereference the stored views and project without checking.
 * The tree runs channel, device, telegram, object, and each operation branches on these node types
 * to find the real parent, the list view and the status text. Edits mark the project unsaved, and
 * inserting, pasting, moving or removing objects renumbers the object IDs of the telegram involved
 * so they follow list order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Xml.Linq;
using Piigab.Wpf.Localization;
using System.Text;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// class to handle the project operations working with the GUI
    /// </summary>
    public class ProjectHandler
    {
        /// <summary>
        /// The current project. It is null until NewProject or OpenProject runs, and each of them
        /// replaces it wholesale. ProjectOpenAndNotSaved, ChangeChannelHeader and
        /// ChangeTelegramHeader are the members that check for null first.
        /// </summary>
        private Project project;
        /// <summary>
        /// The view fields are set only by SetGuiViews. Any GUI-updating method called before it
        /// throws a NullReferenceException on a null view.
        /// </summary>
        private IMainWindow mainWindow;
        private IGUIView treeView;
        private IGUIView listViewChannel;
        private IGUIView listViewDevice;
        private IGUIView propertiesView;
        private IGUIView basicPropertyViewDevice;
        private IGUIView basicPropertyViewObject;
        private IGUIView fileInfoView;
        private IGUIView summaryView;

        /// <summary>
        /// constructor
        /// </summary>
        public ProjectHandler()
        {
        }

        /// <summary>
        /// sets the views
        /// </summary>
        public void SetGuiViews(IMainWindow mainWindow,
                                IGUIView treeView,
                                IGUIView listViewChannel,
                                IGUIView listViewDevice,
                                IGUIView propertiesView,
                                IGUIView basicPropertyViewDevice,
                                IGUIView basicPropertyViewObject,
                                IGUIView fileInfoView,
                                IGUIView summaryView)
        {
            this.mainWindow = mainWindow;
            this.treeView = treeView;
            this.listViewChannel = listViewChannel;
            this.listViewDevice = listViewDevice;
            this.propertiesView = propertiesView;
            this.basicPropertyViewDevice = basicPropertyViewDevice;
            this.basicPropertyViewObject = basicPropertyViewObject;
            this.fileInfoView = fileInfoView;
            this.summaryView = summaryView;
        }

        /// <summary>
        /// called when a new project is created
        /// </summary>
        private void ProjectCreated()
        {
            // Clears the GUI first, then fills the tree, file info and summary from the new
            // project before the buttons are enabled.
            mainWindow.ResetGUI();
            treeView.Update(project.Root.Branches);
            fileInfoView.Update(project.XmlFile);
            summaryView.Update(project.Root);
            mainWindow.NotifyProjectSaved();
            // Unlike ProjectOpened, a new project also puts the file-info view back to its default
            // and enables the node buttons for the project's channel node.
            fileInfoView.Default();
            mainWindow.EnableSaveButtons();
            // The project is marked saved although nothing was written. A new, untouched project
            // counts as clean, so ProjectOpenAndNotSaved returns false until the first edit.
            project.Saved = true;
            mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2400));
            mainWindow.EnableNodeButtons(project.Root.ChannelNode);
        }

        /// <summary>
        /// called when a project was opened or loaded
        /// </summary>
        private void ProjectOpened()
        {
            mainWindow.ResetGUI();
            treeView.Update(project.Root.Branches);
            fileInfoView.Update(project.XmlFile);
            summaryView.Update(project.Root);
            mainWindow.NotifyProjectSaved();

            mainWindow.EnableSaveButtons();
            // A freshly loaded project matches its file, so it starts clean like a new one.
            project.Saved = true;
            mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2401));
        }

        /// <summary>
        /// returns true if the project is open and has unsaved changes
        /// </summary>
        public bool ProjectOpenAndNotSaved()
        {
            // Returns false when no project exists, so callers can ask this before any project is
            // created without a null check of their own.
            return project != null && !project.Saved;
        }

        /// <summary>
        /// creates a new project
        /// </summary>
        public void NewProject()
        {
            // Replaces any current project outright. Unsaved changes are lost unless the caller
            // checked ProjectOpenAndNotSaved first.
            project = new Project(mainWindow.Configuration.Parameters);
            ProjectCreated();
        }

        /// <summary>
        /// opens a project
        /// </summary>
        /// <param name="file"></param>
        public void OpenProject(FileInfo file)
        {
            // The Project constructor reads the file. If it throws, the assignment never happens,
            // so the previous project stays in place and ProjectOpened is not reached.
            project = new Project(file, mainWindow.Configuration.Parameters);
            ProjectOpened();
        }

        /// <summary>
        /// closes the project
        /// </summary>
        [Obsolete("Not yet supported")]
        public void CloseProject()
        {
        }

        /// <summary>
        /// saves the project
        /// </summary>
        public void SaveProject()
        {
            project.Save();
            mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2402));
        }

        /// <summary>
        /// saves the project
        /// </summary>
        /// <param name="file"></param>
        public void SaveProjectAs(FileInfo file)
        {
            project.SaveAs(file);
            mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2402));
        }

        /// <summary>
        /// called when a tree node is selected
        /// </summary>
        /// <param name="node"></param>
        public void TreeNodeSelected(BaseNode node)
        {
            // Tree and list selection both record the node in project.SelectedNode, which
            // AddNode() later uses as the parent, and both refresh the node, edit and project menu
            // buttons for it.
            project.SelectedNode = node;
            mainWindow.EnableNodeButtons(node);
            mainWindow.EnableEditMenuButtons(node);
            mainWindow.EnableProjectMenuButtons(node);

            // Clears the selection in both list views and the property grid, so no selection from
            // an earlier click stays next to the new tree selection.
            listViewChannel.Unselect();
            listViewDevice.Unselect();
            propertiesView.Unselect();

            if (node is BranchNode)
            {
                // A telegram is shown through its device: selecting a telegram displays the
                // device's properties, list and basic properties. Every other branch node is shown
                // as itself, and non-branch nodes only update the buttons.
                BranchNode branchNode = (node is TelegramNode) ? (node.Parent as BranchNode) : (node as BranchNode);

                DisplayProperties(branchNode.Properties);
                DisplayListView(branchNode);
                DisplayBasicProperties(branchNode);
            }
        }

        /// <summary>
        /// the selected node in the list has changed
        /// </summary>
        /// <param name="node"></param>
        public void ListNodeSelected(BaseNode node)
        {
            project.SelectedNode = node;
            mainWindow.EnableNodeButtons(node);
            mainWindow.EnableEditMenuButtons(node);
            mainWindow.EnableProjectMenuButtons(node);

            treeView.Unselect();
            // Unlike TreeNodeSelected, a list selection keeps the list content and only refreshes
            // the property grid and the basic-property panel.
            if (node is BranchNode)
            {
                BranchNode selectedItem = node as BranchNode;
                DisplayProperties(selectedItem.Properties);
                DisplayBasicProperties(selectedItem);
            }
        }

        /// <summary>
        /// several lines in list have been selected
        /// </summary>
        public void ListNodesSelected(BaseNode[] nodes)
        {
            // When nodes is null, the previous SeveralNodesSelected value is kept. With more than
            // one node, EnableEditMenuButtons gets false for all three flags; choosing a single
            // node does not re-enable them here.
            if (nodes != null)
            {
                project.SeveralNodesSelected = nodes.Length > 1;
            }
            if (project.SeveralNodesSelected)
            {
                mainWindow.EnableEditMenuButtons(false, false, false);
            }
        }

        /// <summary>
        /// displays the list view with its content
        /// </summary>
        /// <param name="node">the node whose branches are to be displayed in list</param>
        public void DisplayListView(BranchNode node)
        {
            // Channels fill the channel list with themselves. Devices, telegrams and objects all
            // fill the device list with the same telegram: a device through its TelegramNode and
            // an object through its parent telegram.
            if (node is ChannelNode)
            {
                listViewChannel.Update(node);
            }
            else if (node is DeviceNode)
            {
                DeviceNode deviceNode = node as DeviceNode;
                listViewDevice.Update(deviceNode.TelegramNode);
            }
            else if (node is TelegramNode)
            {
                listViewDevice.Update(node);
            }
            else if (node is ObjectNode)
            {
                listViewDevice.Update(node.Parent);
            }
            // SetListViewContent receives the node as given, not the node that was shown. Both
            // lists are then unselected, so no selection survives their refresh.
            mainWindow.SetListViewContent(node);
            listViewChannel.Unselect();
            listViewDevice.Unselect();
        }

        /// <summary>
        /// displays the basic properties
        /// </summary>
        /// <param name="node"></param>
        public void DisplayBasicProperties(BranchNode node)
        {
            // Channels have no basic-property panel to fill. Devices and telegrams both fill the
            // device panel with the device, and any other non-null branch (objects) fills the
            // object panel. SetBasicPropertyViewContent still receives the original node, including
            // a channel or null.
            if (!(node is ChannelNode))
            {
                if (node is DeviceNode)
                {
                    basicPropertyViewDevice.Update(node);
                }
                else if (node is TelegramNode)
                {
                    DeviceNode deviceNode = node.Parent as DeviceNode;
                    basicPropertyViewDevice.Update(deviceNode);
                }
                else if (node != null)
                {
                    basicPropertyViewObject.Update(node);
                }
            }
            mainWindow.SetBasicPropertyViewContent(node);
        }

        /// <summary>
        /// displays the properties
        /// </summary>
        /// <param name="obj"></param>
        public void DisplayProperties(object obj)
        {
            propertiesView.Update(obj);
        }

        /// <summary>
        /// adds a new node in the project. The new node is added to the selected node.  
        /// If no node is selected nothing happens.
        /// </summary>
        public void AddNode(BaseNode node)
        {
            // The node passed here is the parent: AddBranchNode has Project.Add create a new child
            // under it. A non-branch node changes nothing except the reload of the property grid.
            if (node is BranchNode)
            {
                AddBranchNode(node as BranchNode);
            }
            propertiesView.Reload();
        }

        /// <summary>
        /// adds a new node in the project. The new node is added to the selected node.  
        /// If no node is selected nothing happens.
        /// </summary>
        public void AddNode()
        {
            // Uses the current selection as the parent; with nothing selected, only the grid is
            // reloaded. The inner call resolves to AddNode(BaseNode), which reloads the grid as
            // well.
            if (project.SelectedNode != null && project.SelectedNode is BranchNode)
            {
                AddNode(project.SelectedNode as BranchNode);
            }
            propertiesView.Reload();
        }

        /// <summary>
        /// Adds a new branch to the parent branch.
        /// This function is called by the create new node button
        /// </summary>
        private void AddBranchNode(BranchNode parent)
        {
            // check if it is allowed to add more child nodes
            if (!parent.AllowNewNode())
            {
                // AllowNewNode decides whether the parent has room. When it refuses,
                // NotAllowNewNode shows why and the tree stays unchanged.
                NotAllowNewNode(parent);
                return;
            }
            // Project.Add builds the child. The summary then shows the new count, and the project
            // is flagged unsaved both in the window and in project.Saved.
            project.Add(parent);
            summaryView.Update(project.Root);
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;
            NodeCreated(parent);
        }

        /// <summary>
        /// called when a node is created to display a status message
        /// </summary>
        /// <param name="parent"></param>
        private void NodeCreated(BaseNode parent)
        {
            // The status text depends on the parent's type: a channel parent gets one text, while
            // device, telegram and object parents share another.
            if (parent is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2404));
            }
            else if (parent is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2406));
            }
            else if (parent is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2406));
            }
            else if (parent is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2406));
            }
        }

        /// <summary>
        /// Adds a new branch to the parent branch.
        /// </summary>
        private void AddNode(BranchNode parent, BranchNode newNode)
        {
            // check if it is allowed to add more child nodes

            if (!parent.AllowNewNode())
            {
                NotAllowNewNode(parent);
                return;
            }
            // Unlike AddBranchNode, the child here is already built by the caller
            // (LoadNodeIndividually) and is appended to parent.Branches directly. SortObjectIDs
            // then renumbers the telegram's objects when the parent is below channel level.
            parent.Branches.Add(newNode);
            summaryView.Update(project.Root);
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;
            NodeCreated(parent);
            SortObjectIDs(parent);
        }

        /// <summary>
        /// user not allowed to add a node
        /// </summary>
        /// <param name="parent"></param>
        private void NotAllowNewNode(BranchNode parent)
        {
            // Each parent type shows its own caption, taken from a resource text with every
            // underscore removed (a label "_Add" becomes "Add"), and repeats the message in the
            // status bar. Object parents get no message.
            if (parent is ChannelNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2250),
                     ResourceLanguageHandler.getValue(401).Replace("_", ""),
                     MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);

                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2250));
            }
            else if (parent is DeviceNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2251),
                     ResourceLanguageHandler.getValue(403).Replace("_", ""),
                     MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);

                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2251));
            }
            else if (parent is TelegramNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2251),
                     ResourceLanguageHandler.getValue(403).Replace("_", ""),
                     MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);

                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2251));
            }
        }

        /// <summary>
        /// copy node in project 
        /// </summary>
        /// <param name="node">Node to be copied</param>
        public void CopyNode(BaseNode node)
        {
            // Only devices and objects can be copied; channels and telegrams are ignored without a
            // message. Project.Copy stores the result in CopiedNode, which the window displays and
            // PasteNode later inserts.
            if ((node is ChannelNode) || (node is TelegramNode))
            {
                return;
            }

            project.Copy(node);
            mainWindow.DisplayCopiedNode(project.CopiedNode);

            NodeCopied(project.CopiedNode);

        }

        /// <summary>
        /// Node copied
        /// </summary>
        /// <param name="copiedNode"></param>
        private void NodeCopied(BaseNode copiedNode)
        {
            if (copiedNode is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2407));
            }
            else if (copiedNode is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2408));
            }
            else if (copiedNode is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2409));
            }
            else if (copiedNode is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2410));
            }
        }

        /// <summary>
        /// Cut node in project 
        /// </summary>
        /// <param name="node">Node to be Cut</param>
        public void CutNode(BaseNode node)
        {
            // Cut is limited to object nodes. After Project.Cut, CopiedNode is displayed and
            // reported in the same way as after a copy.
            if (!(node is ObjectNode))
            {
                return;
            }

            project.Cut(node);
            mainWindow.DisplayCopiedNode(project.CopiedNode);
            NodeCutted(project.CopiedNode);
        }

        /// <summary>
        /// Node cutted
        /// </summary>
        /// <param name="cuttedNode"></param>
        private void NodeCutted(BaseNode cuttedNode)
        {
            if (cuttedNode is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2411));
            }
            else if (cuttedNode is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2412));
            }
            else if (cuttedNode is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2413));
            }
            else if (cuttedNode is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2414));
            }
        }

        /// <summary>
        /// paste node in project
        /// </summary>
        /// <param name="parent">Node to paste into</param>
        public void PasteNode(BaseNode parent)
        {
            // Non-branch targets are ignored. NodePasted reports on the target as clicked, not on
            // the parent PasteBranch finally pasted into.
            if (parent is BranchNode)
            {
                BranchNode parentBranch = parent as BranchNode;
                PasteBranch(parentBranch);
                NodePasted(parentBranch);
            }

            //node can only be a branch node
        }

        /// <summary>
        /// Turns the clicked target into the real parent before pasting. A full channel is
        /// refused with a message. A copied device dropped on a device goes to that device's
        /// channel, among its siblings. For objects, a device target means its telegram and an
        /// object target means that object's telegram. Example: a copied object dropped on object O
        /// of telegram T gives Project.Paste(T), and T's IDs are then renumbered. A cut object's
        /// old telegram, when it is not T, is renumbered as well; a copy leaves its telegram as it was.
        /// </summary>
        private void PasteBranch(BranchNode parent)
        {
            if (parent is ChannelNode && !parent.AllowNewNode())
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2250),
                     "",
                     MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);

                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2250));
                return;
            }
            else if (parent is ChannelNode)
            {
                if (project.CopiedNode is ObjectNode)
                {
                    return;
                }
            }
            else if (parent is DeviceNode)
            {
                if (project.CopiedNode is DeviceNode)
                {
                    parent = parent.Parent as ChannelNode;
                }
            }
            // A copied device on a device has already been moved up to the channel, so in practice
            // this guard stops a device from being pasted under a telegram or an object.
            if ((parent is TelegramNode || parent is ObjectNode || parent is DeviceNode) && project.CopiedNode is DeviceNode) { return; }

            //
            // get telegram node where new object should be paste
            //
            if (parent is DeviceNode) parent = (parent as DeviceNode).TelegramNode;
            if (parent is ObjectNode) parent = parent.Parent as TelegramNode;

            // The paste goes to a telegram, or to a channel for devices. Saved is cleared, and
            // SortObjectIDs renumbers the telegram and refreshes the device list; for a channel it
            // does nothing.
            project.Paste(parent);
            summaryView.Update(project.Root);
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;

            SortObjectIDs(parent);
            // After a cut the object is no longer among its old telegram's branches.
            TelegramNode oldTelegram = project.CopiedNode?.Parent as TelegramNode;
            if (oldTelegram != null && oldTelegram != parent && !oldTelegram.Branches.Contains(project.CopiedNode as BranchNode))
                ReorderObjectIds(oldTelegram);
        }

        /// <summary>
        /// Node pasted
        /// </summary>
        /// <param name="parent"></param>
        private void NodePasted(BaseNode parent)
        {

            if (parent is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2416));
            }
            else if (parent is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2418));
            }
            else if (parent is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2418));
            }
            else if (parent is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2418));
            }
        }

        /// <summary>
        /// sorts the object ids in the telegram node 
        /// </summary>
        /// <param name="branch"></param>
        private void SortObjectIDs(BranchNode branch)
        {
            // Finds the telegram to renumber from any level below the channel: a device's own
            // TelegramNode, the telegram itself, or an object's parent. The device list is then
            // reset and updated from the branch passed in. Channels return at once and leave the
            // channel list as it is.
            BranchNode tNode = null;
            IGUIView list = null;
            if (branch is ChannelNode)
            {
                return;
            }
            else if (branch is DeviceNode)
            {
                tNode = (branch as DeviceNode).TelegramNode;
                list = listViewDevice;
            }
            else if (branch is TelegramNode)
            {
                tNode = branch;
                list = listViewDevice;
            }
            else if (branch is ObjectNode)
            {
                tNode = branch.Parent as BranchNode;
                list = listViewDevice;
            }
            ReorderObjectIds(tNode as TelegramNode);
            ReAssignListView(list, branch);
        }

        /// <summary>
        /// Removes the selected node from the project
        /// </summary>
        public void RemoveNode(BranchNode node)
        {
            // A telegram is named by its device's header in the question, because removing a
            // telegram removes its whole device in RemoveOneNode. Nothing happens unless the
            // answer is Yes, which is also the default button.
            string header = (node is TelegramNode) ? node.Parent.Header : node.Header;
            if (MessageBox.Show(ResourceLanguageHandler.getValue(2252)
                + " " + header + ResourceLanguageHandler.getValue(2257) + "?",
                ResourceLanguageHandler.getValue(812), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                RemoveOneNode(node);
            }
        }

        /// <summary>
        /// Removes the selected node from the project
        /// </summary>
        public void RemoveNode(BranchNode[] nodes)
        {
            // One question covers all the nodes and includes their count. Each node is then
            // removed in turn, so channels are skipped silently, as in the single case.
            if (MessageBox.Show(ResourceLanguageHandler.getValue(2253)
                + " " + nodes.Length + " " + ResourceLanguageHandler.getValue(2004).ToLower()
                + ResourceLanguageHandler.getValue(2257) + "?",
                ResourceLanguageHandler.getValue(812), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                foreach (BranchNode node in nodes)
                {
                    RemoveOneNode(node);
                }
            }
        }

        private void RemoveOneNode(BranchNode node)
        {
            // Channels are never removed. A telegram stands for its device, which is removed
            // instead. Removing an object refreshes the device list and then renumbers the
            // remaining objects; for example, deleting ID 2 of 1, 2, 3 leaves IDs 1 and 2.
            if (node is ChannelNode)
            {
                return;
            }
            else if (node is DeviceNode)
            {
                ChannelNode channel = node.Parent as ChannelNode;

                RemoveNodeRePopulateList(node, listViewChannel, channel);
            }
            else if (node is TelegramNode)
            {
                ChannelNode chNode = node.Parent.Parent as ChannelNode;
                RemoveNodeRePopulateList(node.Parent as BranchNode, listViewChannel, chNode);
            }
            else if (node is ObjectNode)
            {
                // The telegram is read before removal so it can still be renumbered after the
                // object is gone.
                TelegramNode telegram = node.Parent as TelegramNode;
                RemoveNodeRePopulateList(node, listViewDevice, telegram);
                ReorderObjectIds(telegram);
            }
        }

        /// <summary>
        /// removes a node and updates the lists
        /// </summary>
        /// <param name="node"></param>
        /// <param name="list"></param>
        /// <param name="parent"></param>
        private void RemoveNodeRePopulateList(BranchNode node, IGUIView list, BranchNode parent)
        {
            // Removes the node first, then refills the list from the parent so it no longer shows
            // it. The property grid and the basic panel are cleared, since they may still describe
            // the removed node.
            project.Remove(node);
            ReAssignListView(list, parent);
            summaryView.Update(project.Root);
            propertiesView.Reset();
            mainWindow.ClearBasicPropertyViewContent();
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;
            NodeRemoved(node);
        }

        /// <summary>
        /// Node removed
        /// </summary>
        /// <param name="removedNode"></param>
        private void NodeRemoved(BaseNode removedNode)
        {
            if (removedNode is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2419));
            }
            else if (removedNode is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2420));
            }
            else if (removedNode is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2421));
            }
            else if (removedNode is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2422));
            }
        }

        /// <summary>
        /// moves a branch
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public void MoveNode(BranchNode source, BranchNode target)
        {
            // The source parent is read before anything moves. An object moved into another
            // telegram gets a new Parent, yet its original telegram still has to be renumbered and
            // its list refreshed; the telegram it now sits in is renumbered as well.
            BranchNode sourceParent = source.Parent as BranchNode;

            // Channels and telegrams never move. Devices only reorder among the devices of their
            // own channel, while objects either reorder within a telegram or move into another
            // one.
            if (source is ChannelNode || source is TelegramNode)
            {
                return;
            }
            else if (source is DeviceNode)
            {
                MoveDeviceNode(source as DeviceNode, target);
                NodeMoved(source);
            }
            else if (source is ObjectNode)
            {
                MoveObjectNode(source as ObjectNode, target);
                ReorderObjectIds(sourceParent as TelegramNode);
                ReorderObjectIds(source.Parent as TelegramNode);
                ReAssignListView(listViewDevice, sourceParent);
                NodeMoved(source);
            }
        }

        /// <summary>
        /// moves a device node
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void MoveDeviceNode(DeviceNode source, BranchNode target)
        {
            // A device moves only when the target is another device of the same channel; otherwise
            // nothing changes.
            if (target is DeviceNode && source.Parent == target.Parent)
            {
                MoveNodeToSameParent(source, target);
            }
        }

        /// <summary>
        /// moves object nodes
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void MoveObjectNode(ObjectNode source, BranchNode target)
        {
            // The same parent means reordering in place. A different parent means detaching the
            // object and attaching it to the target's telegram.
            if (source.Parent == target.Parent)
            {
                MoveNodeToSameParent(source, target);
            }
            else
            {
                MoveNodeToOtherParent(source, target);
            }
        }

        /// <summary>
        /// moves a branch node with the same parent
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void MoveNodeToSameParent(BranchNode source, BranchNode target)
        {
            // Both indices come from the source's parent, so the target must be a sibling; the
            // source takes the target's index. For neighbours this swaps them: with A, B, C,
            // moving C onto B gives Move(2, 1) and the order A, C, B.
            BranchNode sourceParent = source.Parent as BranchNode;
            int indexSource = sourceParent.Branches.IndexOf(source);
            int indexTarget = sourceParent.Branches.IndexOf(target);
            sourceParent.Branches.Move(indexSource, indexTarget);
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;
        }

        /// <summary>
        /// moves a branch node with a different parent
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void MoveNodeToOtherParent(ObjectNode source, BranchNode target)
        {
            // Each branch detaches the source through its current Parent first, so Parent may be
            // reassigned only after RemoveSourceResetListView. Device and telegram targets get the
            // object appended at the end of their telegram. An object target appends it to the
            // target's telegram and then moves it to the target's index, just before the target. A
            // channel target leaves the object where it is.
            if (target is ChannelNode)
            {

            }
            else if (target is DeviceNode)
            {
                RemoveSourceResetListView(listViewDevice, source); // remove source

                DeviceNode device = (target as DeviceNode);
                device.TelegramNode.Branches.Add(source);
                source.Parent = device.TelegramNode;
                listViewDevice.Reset();
            }
            else if (target is TelegramNode)
            {
                RemoveSourceResetListView(listViewDevice, source); // remove source
                TelegramNode telegram = target as TelegramNode;
                telegram.Branches.Add(source);
                source.Parent = telegram;
            }
            else if (target is ObjectNode)
            {
                RemoveSourceResetListView(listViewDevice, source);
                TelegramNode parent = target.Parent as TelegramNode;
                parent.Branches.Add(source);
                source.Parent = parent;
                MoveNodeToSameParent(source, target);
            }
        }

        /// <summary>
        /// removes the source node
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="source"></param>
        private void RemoveSourceResetListView(IGUIView listView, BranchNode source)
        {
            // Resets the list before the source leaves its parent's collection. The source's
            // Parent property is not changed here.
            listView.Reset();
            (source.Parent as BranchNode).Branches.Remove(source);
            mainWindow.NotifyProjectUnsaved();
            project.Saved = false;
        }

        /// <summary>
        /// moves the node up one element in the list
        /// </summary>
        /// <param name="node"></param>
        public void MoveNodeUp(BranchNode node)
        {
            try
            {
                // The target is the previous sibling, and MoveNode then applies its type rules, so
                // a channel or telegram stays put. The first node (index 0) has no predecessor and
                // is left alone.
                BranchNode parent = node.Parent as BranchNode;
                int index = parent.Branches.IndexOf(node);
                if (index > 0 && parent.Branches.Count > 1)
                {
                    BranchNode target = parent.Branches[index - 1];
                    MoveNode(node, target);
                }
            }
            catch { }
        }

        /// <summary>
        /// moves the node down one element in the lsit
        /// </summary>
        /// <param name="node"></param>
        public void MoveNodeDown(BranchNode node)
        {
            try
            {
                // Works like MoveNodeUp but with the next sibling, and the last node is left
                // alone. Example: with A, B, C, moving A down targets B, and Move(0, 1) gives B,
                // A, C.
                BranchNode parent = node.Parent as BranchNode;
                int index = parent.Branches.IndexOf(node);
                if ((index < parent.Branches.Count - 1) && (parent.Branches.Count > 1))
                {
                    BranchNode target = parent.Branches[index + 1];
                    MoveNode(node, target);
                }
            }
            catch { }
        }

        /// <summary>
        /// node moved
        /// </summary>
        /// <param name="movedNode"></param>
        private void NodeMoved(BaseNode movedNode)
        {
            if (movedNode is ChannelNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2423));
            }
            else if (movedNode is DeviceNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2424));
            }
            else if (movedNode is TelegramNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2425));
            }
            else if (movedNode is ObjectNode)
            {
                mainWindow.ShowStatusMessage(ResourceLanguageHandler.getValue(2426));
            }
        }

        /// <summary>
        /// reorders the object ids in the telegram
        /// </summary>
        /// <param name="telegram"></param>
        private void ReorderObjectIds(TelegramNode telegram)
        {
            // reorder object ids
            for (int c = 0; c < telegram.Branches.Count; c++)
            {
                (telegram.Branches[c].Properties as ObjectProperties).ObjectId = (byte)(c + 1);
            }
        }

        /// <summary>
        /// re populates a list view from an element
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="branch"></param>
        private void ReAssignListView(IGUIView listView, BranchNode branch)
        {
            // Resets the view before Update, so it is rebuilt from the given branch rather than
            // merged with its old content.
            listView.Reset();
            listView.Update(branch);
        }

        /// <summary>
        /// gets the conflicts and mismatches in the tree
        /// </summary>
        /// <returns>list of conflicts</returns>
        public InvalidProperty[] GetConflicts()
        {
            // Walks the four levels depth-first and collects each node's InvalidProperties in
            // pre-order: a channel, then each device followed by its telegrams, each followed by
            // its objects. The typed foreach loops cast every child, so each level must hold only
            // the expected node type or an InvalidCastException is thrown. An empty tree gives an
            // empty array.
            List<InvalidProperty> list = new List<InvalidProperty>();

            foreach (BranchNode channel in project.Root.Branches)
            {
                list.AddRange(channel.InvalidProperties());
                foreach (DeviceNode device in channel.Branches)
                {
                    list.AddRange(device.InvalidProperties());
                    foreach (TelegramNode telegram in device.Branches)
                    {
                        list.AddRange(telegram.InvalidProperties());
                        foreach (ObjectNode obj in telegram.Branches)
                        {
                            list.AddRange(obj.InvalidProperties());
                        }

                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// lists all the invalid properties
        /// </summary>
        /// <param name="invalidProperties"></param>
        private StringBuilder ListInvalidProperties(InvalidProperty[] invalidProperties)
        {
            StringBuilder strBuilder = new StringBuilder();
            
            foreach (InvalidProperty prop in invalidProperties)
            {
                strBuilder.Append(prop.ToString() + Environment.NewLine);
            }
            return strBuilder;
        }

        /// <summary>
        /// called when a node was changed from the property view
        /// </summary>
        /// <param name="node"></param>
        public void PropertyChanged(BaseNode node)
        {
            // Edits from the property grid end here. The list, grid and basic panel are refreshed
            // and the project is marked unsaved; non-branch nodes are ignored.
            if (node is BranchNode)
            {
                PropertyChangeGuiUpdate(node as BranchNode);
                project.Saved = false;
            }
        }

        /// <summary>
        /// called when a node was changed from the property view
        /// </summary>
        /// <param name="node"></param>
        public void BasicPropertyChanged(BaseNode node)
        {
            // Edits from the basic-property panel get the same refresh and unsaved flag as those
            // from the property grid.
            if (node is BranchNode)
            {
                PropertyChangeGuiUpdate(node as BranchNode);
                project.Saved = false;
            }
        }

        /// <summary>
        /// Updates the GUI
        /// </summary>
        /// <param name="node"></param>
        private void PropertyChangeGuiUpdate(BranchNode node)
        {
            // The list is refreshed for the edited node itself, but a telegram's properties are
            // then shown through its device, as in TreeNodeSelected.
            DisplayListView(node);
            if (node is TelegramNode)
                node = node.Parent as DeviceNode;

            DisplayProperties(node.Properties);
            DisplayBasicProperties(node);
            mainWindow.NotifyProjectUnsaved();
        }

        /// <summary>
        /// Change channel header
        /// </summary>
        public void ChangeChannelHeader()
        {
            if(project != null)
            {
                // Only the first channel's header is set to the resource text; any further
                // channels keep theirs.
                project.Root.Branches.First().Header = ResourceLanguageHandler.getValue(2000);
            }
        }

        /// <summary>
        /// Change telegram header
        /// </summary>
        public void ChangeTelegramHeader()
        {
            // Root must hold at least one channel, or First throws; with no devices there is
            // nothing to rename. Every telegram under every device of the first channel gets the
            // same resource header.
            if(project == null || project.Root.Branches.First().Branches.Count == 0)
                return;

            foreach (BranchNode deviceNode in project.Root.Branches.First().Branches)
            {
                foreach (TelegramNode telegramNode in deviceNode.Branches)
                {
                    telegramNode.Header = ResourceLanguageHandler.getValue(2002);
                }
            }
        }

        /// <summary>
        /// saves the selected node in an xml file
        /// </summary>
        public void SaveNodeIndividually(BaseNode node, FileInfo filePath)
        {
            // Writes an XML file whose root is the element from node.Save(), after a declaration
            // and a fixed comment. The root element's name is what LoadNodeIndividually checks
            // later. Saving to an existing path overwrites that file.
            XDocument doc = new XDocument();
            doc.Declaration = new XDeclaration("1.0", "utf-8", "");
            doc.Add(new XComment("Comments"));
            doc.Add(node.Save());
            doc.Save(filePath.FullName);
        }

        public void LoadNodeIndividually(BaseNode parent, FileInfo filePath)
        {
            // XDocument.Element only finds the root element, so the file's root name (Device,
            // Telegram or Object) and the target's type together decide what is built: a device
            // under a channel, a telegram under a device, or an object under a telegram, with a
            // device target passing objects on to its telegram. Any other pairing shows a message
            // chosen by the target's type, and an object target does nothing. Adding goes through
            // AddNode(parent, newNode), so the capacity check and object renumbering apply.
            XDocument doc = XDocument.Load(filePath.FullName);
            if (parent is ChannelNode && doc.Element("Device") != null)
            {
                BranchNode newDeviceNode = new DeviceNode(doc.Element("Device"), parent, mainWindow.Configuration.Parameters);
                AddNode(parent as BranchNode, newDeviceNode);
            }
            else if (parent is DeviceNode && doc.Element("Telegram") != null)
            {
                BranchNode newTelegramNode = new TelegramNode(doc.Element("Telegram"), parent);
                AddNode(parent as BranchNode, newTelegramNode);
            }
            else if (parent is DeviceNode && doc.Element("Object") != null)
            {
                DeviceNode devNode = parent as DeviceNode;
                BranchNode newObjectNode = new ObjectNode(doc.Element("Object"), devNode.TelegramNode);
                AddNode(devNode.TelegramNode, newObjectNode);
            }
            else if (parent is TelegramNode && doc.Element("Object") != null)
            {
                BranchNode newObjectNode = new ObjectNode(doc.Element("Object"), parent);
                AddNode(parent as BranchNode, newObjectNode);
            }
            else if (parent is ChannelNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2254), ResourceLanguageHandler.getValue(2208), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (parent is DeviceNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2255), ResourceLanguageHandler.getValue(2208), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if(parent is TelegramNode)
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2256), ResourceLanguageHandler.getValue(2208), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        #region properties
        /// <summary>
        /// Read-only access to the current project as IProject; it is null before NewProject or
        /// OpenProject.
        /// </summary>
        public IProject Project
        {
            get { return this.project; }
        }

        #endregion properties
    }
}
