/*
 * Shows the devices of one channel in a data grid and turns grid input into model operations
 * through the shared project handler. Update must be called with a channel before most commands
 * work, because adding, pasting and the move-menu limits all read the channel it stores. Selection
 * changes, keys, mouse clicks, drag and drop, the Copy command and context-menu clicks all end in
 * a project handler call, and the grid never edits the channel's branches itself. Context menus
 * are rebuilt on every right click, so their enabled states match the selection and clipboard at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for ListViewChannel.xaml
    /// </summary>
    public partial class ListViewChannel : UserControl, IGUIView
    {
        /// <summary>
        /// Gateway to the model that is shared with the other views; every edit and selection
        /// report goes through it, and it is set once in the constructor.
        /// </summary>
        private ProjectHandler projectHandler = null;
        /// <summary>
        /// The channel whose Branches fill the grid. It is null until Update receives a
        /// ChannelNode, and it serves as the parent for add and paste and as the row count for the
        /// move up/down limits.
        /// </summary>
        private ChannelNode channel = null;

        #region Constructor
        /// <summary>
        /// The ListViewChannel constructor
        /// </summary>
        /// <param name="projecthandler">The projecthandler is our interface to the model(Project)</param>
        public ListViewChannel(ProjectHandler projecthandler)
        {
            // InitializeComponent must run first so that dgDevices and the labels exist before any
            // handler can fire or the handler is stored.
            this.InitializeComponent();
            projectHandler = projecthandler;
        }
        #endregion

        // Event handlers to the list dataview (dgDevices)
        #region dgDevices Events
            #region Event dgDevices_SelectedCellsChanged
            /// <summary>
            /// Handles when a cell being selected in the list view
            /// </summary>
            /// <param name="sender">The component/object that triggered the event</param>
            /// <param name="e">Event arguments</param>
            private void dgDevices_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
            {
                // The type test skips the event when nothing is selected (SelectedItem is null) or
                // when the current item is not a node.
                if (this.dgDevices.SelectedItem is BaseNode)
                {
                    // The current item is reported first, then the whole selection; both go out on
                    // every change, so the handler always has single and multiple selection in
                    // step. Cast<BaseNode> throws if any selected item is not a BaseNode, so the
                    // grid must hold only nodes.
                    projectHandler.ListNodeSelected(this.dgDevices.SelectedItem as BaseNode);
                    projectHandler.ListNodesSelected(this.dgDevices.SelectedItems.Cast<BaseNode>().ToArray());
                }
            }
            #endregion

            #region Event dgDevices_MouseRightButtonDown
            /// <summary>
            /// Handles when the right button on the mouse being pressed 
            /// </summary>
            /// <param name="sender">The component/object that triggered the event</param>
            /// <param name="e">Event arguments</param>
            private void dgDevices_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Picks the menu from the selection: a selected device gets the full node menu,
                // while an empty grid or a selection without a device gets the reduced menu that
                // can only add or paste. The menu is set on the control, not on the grid, and is
                // built anew each time.
                if (this.dgDevices.Items.Count > 0 && this.dgDevices.SelectedItem is DeviceNode)
                    this.ContextMenu = NodeMenu();
                else
                    this.ContextMenu = EmptyViewMenu();
            }
            #endregion

            #region Event dgDevices_PreviewKeyDown
            /// <summary>
            /// Handles when a keyboard key pressed (down) previewed which we want to affect another component
            /// </summary>
            /// <param name="sender">The component/object that triggered the event</param>
            /// <param name="e">Event arguments</param>
            private void dgDevices_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                // Insert adds a device to the shown channel whatever is selected; the key event
                // arguments are passed on as the routed arguments the menu handlers take.
                if (e.Key == Key.Insert)                // Hit the "Insert" key
                    AddDeviceNode(sender, e);           // Add a Device node (as this could only be added at DataGrid level)
                else if (e.Key == Key.Delete)           // Hit the "Delete" key
                {
                    // Delete uses the same path as the Remove menu item, so one or several
                    // selected rows are removed.
                    RemoveNode(sender, e);              // Remove node

                    // Focus is put back on the grid so that further Insert or Delete keys are
                    // handled here after the rows change.
                    if (this.dgDevices != null)
                        this.dgDevices.Focus();         // Reset focus to the DataGrid
                }
            }
            #endregion

            #region Event dgDevices_MouseDoubleClick
            /// <summary>
            /// Opens the object list of a device: only left-button double clicks act, and only when
            /// the selected row is a DeviceNode.
            /// </summary>
            private void dgDevices_MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                if (e.ChangedButton == MouseButton.Left && this.dgDevices.SelectedItem is DeviceNode)
                {
                    ShowObjects(sender, e);
                }
            }
            #endregion

            #region Context menu structures
            /// <summary>
            /// The context menu "structure" when no item is selected in the list view 
            /// </summary>
            /// <returns>A context menu for empty list views</returns>
            private ContextMenu EmptyViewMenu()
            {
                // Menu for the case without a selected device; of its items only "add device" and
                // "paste" can be enabled, and cut, copy and remove are always off.
                ContextMenu listMenu = new ContextMenu();

                MenuItem addNode = AddDeviceNodeMenu();
                MenuItem cut = CutMenu();
                MenuItem copy = CopyMenu();
                MenuItem paste = PasteMenu();
                MenuItem remove = RemoveMenu();

                // Initial enabled values for the menu items above
                cut.IsEnabled = false;
                copy.IsEnabled = false;
                // Paste is enabled only when the clipboard node is a device, since this view
                // pastes into a channel, which holds devices.
                paste.IsEnabled = this.projectHandler.Project.CopiedNode is DeviceNode;
                remove.IsEnabled = false;

                listMenu.Items.Add(addNode);
                listMenu.Items.Add(new Separator());
                listMenu.Items.Add(cut);
                listMenu.Items.Add(copy);
                listMenu.Items.Add(paste);
                listMenu.Items.Add(remove);
                
                return listMenu;
            }

            /// <summary>
            /// The context menu "structure" when an device node item is selected in the list view 
            /// </summary>
            /// <returns>A context menu for list views where items are selected</returns>
            private ContextMenu NodeMenu()
            {
                // Full menu for a selected device. It adds "add object", move up/down and "show
                // all objects" to the items of the empty-view menu.
                ContextMenu listMenu = new ContextMenu();

                MenuItem addDevice = AddDeviceNodeMenu();
                MenuItem addObject = AddObjectNodeMenu();
                MenuItem cut = CutMenu();
                MenuItem copy = CopyMenu();
                MenuItem paste = PasteMenu();
                MenuItem remove = RemoveMenu();
                MenuItem listUp = MoveUp();
                MenuItem listDown = MoveDown();
                MenuItem objects = ObjectsMenu();

                // Initial enabled values for the menu items above
                cut.IsEnabled = false;
                // Copy handles one node only, so it is disabled for a multiple selection; with
                // three rows selected SelectedItems.Count is 3 and Copy is greyed out.
                copy.IsEnabled = this.dgDevices.Items.Count > 0 && this.dgDevices.SelectedItems.Count == 1;
                paste.IsEnabled = this.projectHandler.Project.CopiedNode is DeviceNode;
                // Moving up needs at least two devices and a row above the selection. With 3
                // devices and row 0 selected, up is disabled and down is enabled (0 < 3 - 1). This
                // reads channel, so Update must have run before a right click.
                listUp.IsEnabled = channel.Branches.Count > 1 && this.dgDevices.SelectedIndex > 0;
                // Moving down is disabled on the last row: with 3 devices and index 2 selected, 2
                // is not less than 3 - 1.
                listDown.IsEnabled = channel.Branches.Count > 1 && this.dgDevices.SelectedIndex < channel.Branches.Count - 1;

                listMenu.Items.Add(addDevice);
                listMenu.Items.Add(addObject);
                listMenu.Items.Add(new Separator());
                listMenu.Items.Add(cut);
                listMenu.Items.Add(copy);
                listMenu.Items.Add(paste);
                listMenu.Items.Add(remove);
                listMenu.Items.Add(new Separator());
                listMenu.Items.Add(listUp);
                listMenu.Items.Add(listDown);
                listMenu.Items.Add(new Separator());
                listMenu.Items.Add(objects);

                return listMenu;
            }
            #endregion

                #region Menus available as context menu items
                /// <summary>
                /// Structure of the add device node menu
                /// </summary>
                /// <returns>A "add device node" menu item</returns>
                private MenuItem AddDeviceNodeMenu()
                {
                    // Each menu builder makes a fresh item with an icon from the application's
                    // resources, a header looked up by number in the localization table, and a
                    // Click handler that forwards the command to the project handler.
                    MenuItem addNode = new MenuItem();

                    addNode.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Device.png"));
                    addNode.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(401);    // "Add device node";
                    addNode.Click += new RoutedEventHandler(AddDeviceNode);

                    return addNode;
                }

                /// <summary>
                /// Structure for the add object node menu
                /// </summary>
                /// <returns>A "add object node" menu item</returns>
                private MenuItem AddObjectNodeMenu()
                {
                    MenuItem addNode = new MenuItem();

                    addNode.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Object.png"));
                    addNode.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(403);    // "Add object node";
                    addNode.Click += new RoutedEventHandler(AddObjectNode);

                    return addNode;
                }

                /// <summary>
                /// Structure for the cut node menu
                /// </summary>
                /// <returns>A "cut node" menu item</returns>
                private MenuItem CutMenu()
                {
                    MenuItem cut = new MenuItem();

                    cut.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Cut.png"));
                    cut.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(300);     // "Cut";
                    cut.Click += new RoutedEventHandler(CutNode);

                    return cut;
                }

                /// <summary>
                /// Structure for the copy node menu
                /// </summary>
                /// <returns>A "copy node" menu item</returns>
                private MenuItem CopyMenu()
                {
                    MenuItem copy = new MenuItem();

                    copy.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Copy.png"));
                    copy.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(301);    // "Copy";
                    copy.Click += new RoutedEventHandler(CopyNode);

                    return copy;
                }

                /// <summary>
                /// Structure for the paste node menu
                /// </summary>
                /// <returns>A "paste node" menu item</returns>
                private MenuItem PasteMenu()
                {
                    MenuItem paste = new MenuItem();

                    paste.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Paste.png"));
                    paste.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(302);   // "Paste";
                    paste.Click += new RoutedEventHandler(PasteNode);

                    return paste;
                }

                /// <summary>
                /// Structure for the remove node menu
                /// </summary>
                /// <returns>A "remove node" menu item</returns>
                private MenuItem RemoveMenu()
                {
                    MenuItem remove = new MenuItem();

                    remove.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Erase.png"));
                    remove.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(404); // "Remove";
                    remove.Click += new RoutedEventHandler(RemoveNode);

                    return remove;
                }

                /// <summary>
                /// Structure for the Move up node menu
                /// </summary>
                /// <returns>A "move node up" menu item</returns>
                private MenuItem MoveUp()
                {
                    MenuItem up = new MenuItem();

                    up.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/ArrowUp.png"));
                    up.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(405); // "Move up";
                    up.Click += new RoutedEventHandler(MoveNodeUp);

                    return up;
                }

                /// <summary>
                /// Structure for the Move down node menu
                /// </summary>
                /// <returns>A "move node down" menu item</returns>
                private MenuItem MoveDown()
                {
                    MenuItem down = new MenuItem();

                    down.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/ArrowDown.png"));
                    down.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(406);    // "Move down";
                    down.Click += new RoutedEventHandler(MoveNodeDown);

                    return down;
                }

                /// <summary>
                /// Structure for the show all objects in the selected node
                /// </summary>
                /// <returns>A "Show all objects" menu item</returns>
                private MenuItem ObjectsMenu()
                {
                    MenuItem objects = new MenuItem();

                    objects.Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Objects.png"));
                    objects.Header = Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(1103);  // "Show all objects"
                    objects.Click += new RoutedEventHandler(ShowObjects);

                    return objects;
                }
                #endregion

                #region Menu command functionality
                /// <summary>
                /// Let's model class handle the "add device node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void AddDeviceNode(object sender, RoutedEventArgs e)
                {
                    // A new device always goes under the shown channel, whatever row is selected.
                    projectHandler.AddNode(this.channel);
                }

                /// <summary>
                /// Let's model class handle the "add object node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void AddObjectNode(object sender, RoutedEventArgs e)
                {
                    // Does nothing unless the selected row is a device; the new object is
                    // requested for that device.
                    if (this.dgDevices.SelectedItem is DeviceNode)
                        projectHandler.AddNode(this.dgDevices.SelectedItem as DeviceNode);
                }

                /// <summary>
                /// Let's model class handle the "cut node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void CutNode(object sender, RoutedEventArgs e)
                {
                    // Only the current item is cut, even when several rows are selected.
                    if (this.dgDevices.SelectedItem != null)
                        projectHandler.CutNode(this.dgDevices.SelectedItem as BaseNode);
                }

                /// <summary>
                /// Let's model class handle the "copy node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void CopyNode(object sender, RoutedEventArgs e)
                {
                    // As with cut, only the current item is copied, even when several rows are
                    // selected.
                    if (this.dgDevices.SelectedItem != null)
                        projectHandler.CopyNode(this.dgDevices.SelectedItem as BaseNode);
                }

                /// <summary>
                /// Let's model class handle the "paste node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void PasteNode(object sender, RoutedEventArgs e)
                {
                    // Pastes into the shown channel regardless of the selection, so a pasted node
                    // is always offered to this channel as its parent.
                    projectHandler.PasteNode(channel);
                }

                /// <summary>
                /// Let's model class handle the "remove node" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void RemoveNode(object sender, RoutedEventArgs e)
                {
                    // A single selected row is removed on its own. With several rows, the
                    // selection is first copied into an array so the handler gets a list that
                    // stays fixed while the grid's rows are removed.
                    if (this.dgDevices.SelectedItems.Count == 1 && this.dgDevices.SelectedItem != null)
                        projectHandler.RemoveNode(this.dgDevices.SelectedItem as BranchNode);
                    else if (this.dgDevices.SelectedItems.Count > 1)
                    {
                        List<BranchNode> nodesToBeRemoved = new List<BranchNode>();

                        // The foreach casts every selected item to BranchNode, so all rows must be
                        // branch nodes.
                        foreach (BranchNode bNode in this.dgDevices.SelectedItems)
                            nodesToBeRemoved.Add(bNode);
                        projectHandler.RemoveNode(nodesToBeRemoved.ToArray());
                    }
                }

                /// <summary>
                /// Let's model class handle the "move node up" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void MoveNodeUp(object sender, RoutedEventArgs e)
                {
                    // The "as DeviceNode" cast passes null on to the handler when the selected row
                    // is not a device.
                    if (this.dgDevices.SelectedItem != null)
                        projectHandler.MoveNodeUp(this.dgDevices.SelectedItem as DeviceNode);
                }

                /// <summary>
                /// Let's model class handle the "move node down" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void MoveNodeDown(object sender, RoutedEventArgs e)
                {
                    if (this.dgDevices.SelectedItem != null)
                        projectHandler.MoveNodeDown(this.dgDevices.SelectedItem as DeviceNode);
                }

                /// <summary>
                /// Let's model class handle the "show all objects" command (as context menu)
                /// </summary>
                /// <param name="sender">The component/object that triggered the event</param>
                /// <param name="e">Event arguments</param>
                private void ShowObjects(object sender, RoutedEventArgs e)
                {
                    // Switches the main list to the selected device's objects; the menu item and
                    // the double click both end here.
                    if (this.dgDevices.SelectedItem is DeviceNode)
                        projectHandler.DisplayListView(this.dgDevices.SelectedItem as DeviceNode);
                }
                #endregion

            #region Command Events
            /// <summary>
            /// The actual command "Copy"
            /// </summary>
            /// <param name="sender">The component/object that triggered the event</param>
            /// <param name="e">Event arguments</param>
            private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
            {
                // Handles the Copy command bound on the grid (Ctrl+C); it is ignored when there is
                // no open project or no selected row.
                if (projectHandler.Project == null || this.dgDevices.SelectedItem == null)
                    return;

                projectHandler.CopyNode(this.dgDevices.SelectedItem as BaseNode);
            }
            #endregion

            #region Drag & Drop
            /// <summary>
            /// Starts a move drag that carries the node already selected when the button goes down;
            /// DoDragDrop returns only after the drop ends or is cancelled.
            /// </summary>
            private void dgDevices_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                if (this.dgDevices.SelectedItem is BaseNode)
                {
                    BaseNode source = (BaseNode)this.dgDevices.SelectedItem;
                    DragDrop.DoDragDrop(dgDevices, source, DragDropEffects.Move);
                }
            }

            private void dgDevices_Drop(object sender, DragEventArgs e)
            {
                // RowIndex maps the drop point to a grid row; a negative value or an index past
                // the last row means the drop missed every row, and nothing moves.
                int index = Functions.RowIndex(e.GetPosition, this.dgDevices);
                if (index >= 0 && index < dgDevices.Items.Count)
                {
                    // The source is taken from the grid's selection, not from the drag data, and
                    // the target is the row under the pointer. With devices A, B, C, A selected
                    // and a drop on row 2, the call is MoveNode(A, C).
                    BranchNode source = this.dgDevices.SelectedItem as BranchNode;
                    BranchNode target = this.dgDevices.Items[index] as BranchNode;

                    projectHandler.MoveNode(source, target);
                }
            }
            #endregion
        #endregion

        #region Interface IGUIView
        /// <summary>
        /// Let the (GUI) view perform its initial display
        /// Not implemented in this class !!!
        /// </summary>
        public void Init() { }

        /// <summary>
        /// Reset the current view
        /// </summary>
        public void Reset()
        {
            // Empties the grid only; the stored channel stays set, so menus still read its branch
            // count.
            this.dgDevices.ItemsSource = null;
        }

        /// <summary>
        /// Update a view, where no explicit data can be given
        /// </summary>
        /// <param name="obj">As default data is null, but can be other data which could be passed for more interactive display</param>
        public void Update(object obj = null)
        {
            // Objects other than a ChannelNode are ignored, and the view keeps showing its current
            // channel.
            if (obj is ChannelNode)
            {
                this.channel = obj as ChannelNode;

                // Setting ItemsSource to null first makes the grid rebind even when the same
                // Branches list is passed again, so its rows are rebuilt from the list's current
                // contents.
                this.dgDevices.ItemsSource = null;
                this.dgDevices.ItemsSource = (this.channel).Branches;
                // The channel header is shown next to the description label.
                this.lblNode.Text = this.channel.Header;
            }
        }

        /// <summary>
        /// Reload the current view, a default reload without checking new data
        /// </summary>
        public void Reload() { }

        /// <summary>
        /// Reset to the default view 
        /// </summary>
        public void Default() { }

        /// <summary>
        /// Unselect any highlighted nodes in the list
        /// </summary>
        public void Unselect()
        {
            // Index -1 clears the selection; the SelectedCellsChanged that follows finds no
            // selected node and reports nothing.
            this.dgDevices.SelectedIndex = -1;
        }
        #endregion
    }
}
