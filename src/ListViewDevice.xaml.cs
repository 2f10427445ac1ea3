/*
 * Shows the data objects of one telegram as grid rows and turns selection, mouse, key,
 * drag-and-drop and context-menu actions into calls on the ProjectHandler, which does the actual
 * edits. Update stores the telegram and binds its Branches as the rows. NodeMenu, AddNode and
 * PasteNode read that stored telegram, so Update has to run first. Context menus are rebuilt on
 * every right press, with items enabled from the current selection and the project's copied node.
 * Selection changes are forwarded both as the single selected node and as the whole selected set.
 */
using Piigab.Wpf.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Modbus2MBusConfig
{
    public partial class ListViewDevice : UserControl, IGUIView
    {
        /// <summary>
        /// The constructor overwrites this initial instance with the handler passed in, and every
        /// action in this view goes to that handler.
        /// </summary>
        private ProjectHandler projectHandler = new();
        /// <summary>
        /// Only Update sets this. It is the telegram whose Branches list is bound as the rows, and
        /// the target for add and paste.
        /// </summary>
        private TelegramNode telegram;

        public ListViewDevice(ProjectHandler projectHandler)
        {
            InitializeComponent();
            this.projectHandler = projectHandler;
        }

        #region Eventhandler
        /// <summary>
        /// Both the single item and the full selection are reported. The type test skips the call
        /// when the selection is cleared, for example after Unselect sets the index to -1.
        /// </summary>
        private void dgObjects_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (dgObjects.SelectedItem is BaseNode)
            {
                projectHandler.ListNodeSelected(dgObjects.SelectedItem as BaseNode);
                projectHandler.ListNodesSelected(dgObjects.SelectedItems.Cast<BaseNode>().ToArray<BaseNode>());
            }
        }

        /// <summary>
        /// A new ContextMenu is assigned on each right press, so its items match the selection at
        /// that moment. With no rows, or a selected row that is not an ObjectNode, the reduced menu
        /// is used.
        /// </summary>
        private void dgObjects_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dgObjects.Items.Count > 0 && dgObjects.SelectedItem is ObjectNode)
            {
                ContextMenu = NodeMenu();
            }
            else
            {
                ContextMenu = EmptyViewMenu();
            }
        }

        /// <summary>
        /// Insert and Delete act like the Add and Remove menu items. After a removal, focus returns
        /// to the grid so later keys still reach this handler.
        /// </summary>
        private void dgObjects_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Insert)
            {
                AddNode(sender, e);
            }

            if (e.Key == Key.Delete)
            {
                RemoveNode(sender, e);
                dgObjects.Focus();
            }
        }

        /// <summary>
        /// Context menu which is displayed if no entry is in the list view.
        /// </summary>
        private ContextMenu EmptyViewMenu()
        {
            // Only Add is always enabled here, and Paste is enabled when the project's copied node
            // is an ObjectNode. The other items are shown disabled, so the layout matches
            // NodeMenu.
            ContextMenu contextMenu = new();

            MenuItem addMenuItem = AddMenu();

            MenuItem cutMenuItem = CutMenu();
            MenuItem copyMenuItem = CopyMenu();
            MenuItem pasteMenuItem = PasteMenu();
            MenuItem removeMenuItem = RemoveMenu();

            cutMenuItem.IsEnabled = false;
            copyMenuItem.IsEnabled = false;
            pasteMenuItem.IsEnabled = projectHandler.Project.CopiedNode is ObjectNode;
            removeMenuItem.IsEnabled = false;

            contextMenu.Items.Add(addMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(cutMenuItem);
            contextMenu.Items.Add(copyMenuItem);
            contextMenu.Items.Add(pasteMenuItem);
            contextMenu.Items.Add(removeMenuItem);

            return contextMenu;
        }


        /// <summary>
        /// Context menu which is displayed if entry is selected in the list view.
        /// </summary>
        private ContextMenu NodeMenu()
        {
            ContextMenu contextMenu = new();

            MenuItem addMenuItem = AddMenu();

            MenuItem cutMenuItem = CutMenu();
            MenuItem copyMenuItem = CopyMenu();
            MenuItem pasteMenuItem = PasteMenu();
            MenuItem removeMenuItem = RemoveMenu();

            MenuItem moveUp = MoveUp();

            MenuItem moveDown = MoveDown();

            // Remove is left enabled. Copy needs exactly one selected row, because CopyNode only
            // passes SelectedItem.
            cutMenuItem.IsEnabled = dgObjects.Items.Count > 0;
            copyMenuItem.IsEnabled = dgObjects.Items.Count > 0 && dgObjects.SelectedItems.Count == 1;
            pasteMenuItem.IsEnabled = projectHandler.Project.CopiedNode is ObjectNode;
            // Move bounds come from the bound Branches list. Example with 3 branches: at index 0
            // only Down is enabled, at index 2 only Up, and at index 1 both are enabled.
            moveUp.IsEnabled = telegram.Branches.Count > 1 && dgObjects.SelectedIndex > 0;
            moveDown.IsEnabled = telegram.Branches.Count > 1 && dgObjects.SelectedIndex < telegram.Branches.Count - 1;

            contextMenu.Items.Add(addMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(cutMenuItem);
            contextMenu.Items.Add(copyMenuItem);
            contextMenu.Items.Add(pasteMenuItem);
            contextMenu.Items.Add(removeMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(moveUp);
            contextMenu.Items.Add(moveDown);

            return contextMenu;
        }

        /// <summary>
        /// Each builder creates a new item with an icon from the application's pack resources and a
        /// localized header looked up by number, then wires its click to the matching handler.
        /// </summary>
        private MenuItem AddMenu()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Object.png")),
                Header = ResourceLanguageHandler.getValue(403)
            };
            menuItem.Click += AddNode;
            return menuItem;
        }

        private MenuItem CutMenu()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Cut.png")),
                Header = ResourceLanguageHandler.getValue(300)
            };
            menuItem.Click += CutNode;
            return menuItem;
        }

        private MenuItem CopyMenu()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Copy.png")),
                Header = ResourceLanguageHandler.getValue(301)
            };
            menuItem.Click += CopyNode;
            return menuItem;
        }

        private MenuItem PasteMenu()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Paste.png")),
                Header = ResourceLanguageHandler.getValue(302)
            };
            menuItem.Click += PasteNode;
            return menuItem;
        }

        private MenuItem RemoveMenu()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Erase.png")),
                Header = ResourceLanguageHandler.getValue(404)
            };
            menuItem.Click += RemoveNode;
            return menuItem;
        }

        private MenuItem MoveUp()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/ArrowUp.png")),
                Header = ResourceLanguageHandler.getValue(405)
            };
            menuItem.Click += MoveNodeUp;
            return menuItem;
        }

        private MenuItem MoveDown()
        {
            MenuItem menuItem = new()
            {
                Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/ArrowDown.png")),
                Header = ResourceLanguageHandler.getValue(406)
            };
            menuItem.Click += MoveNodeDown;
            return menuItem;
        }

        /// <summary>
        /// The Insert key also calls this and passes its KeyEventArgs, which is a RoutedEventArgs.
        /// </summary>
        private void AddNode(object sender, RoutedEventArgs e)
        {
            projectHandler.AddNode(telegram);
        }

        /// <summary>
        /// With several rows selected, only SelectedItem, the first selected row, is cut.
        /// </summary>
        private void CutNode(object sender, RoutedEventArgs e)
        {
            if (dgObjects.SelectedItem != null)
            {
                projectHandler.CutNode(dgObjects.SelectedItem as BaseNode);
            }
        }

        private void CopyNode(object sender, RoutedEventArgs e)
        {
            if (dgObjects.SelectedItem != null)
            {
                projectHandler.CopyNode(dgObjects.SelectedItem as BaseNode);
            }
        }

        private void PasteNode(object sender, RoutedEventArgs e)
        {
            projectHandler.PasteNode(telegram);
        }

        /// <summary>
        /// A single row goes to the single-node overload, and several rows are gathered into an
        /// array for the multi-node overload. With nothing selected, neither branch runs.
        /// </summary>
        private void RemoveNode(object sender, RoutedEventArgs e)
        {
            if (dgObjects.SelectedItems.Count == 1 && dgObjects.SelectedItem != null)
            {
                projectHandler.RemoveNode(dgObjects.SelectedItem as BranchNode);
            }
            else if (dgObjects.SelectedItems.Count > 1)
            {
                List<BranchNode> nodes = new();
                foreach (BranchNode node in dgObjects.SelectedItems)
                {
                    nodes.Add(node);
                }
                projectHandler.RemoveNode(nodes.ToArray());
            }

        }

        /// <summary>
        /// Moves only SelectedItem. NodeMenu disables this item on the first row.
        /// </summary>
        private void MoveNodeUp(object sender, RoutedEventArgs e)
        {
            if (dgObjects.SelectedItem != null)
            {
                projectHandler.MoveNodeUp(dgObjects.SelectedItem as ObjectNode);
            }
        }

        private void MoveNodeDown(object sender, RoutedEventArgs e)
        {
            if (dgObjects.SelectedItem != null)
            {
                projectHandler.MoveNodeDown(dgObjects.SelectedItem as ObjectNode);
            }
        }

        /// <summary>
        /// Runs for the Copy command bound in the XAML, such as Ctrl+C. It returns without copying
        /// when no project is loaded or no row is selected.
        /// </summary>
        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (projectHandler.Project == null || dgObjects.SelectedItem == null)
            {
                return;
            }

            projectHandler.CopyNode(dgObjects.SelectedItem as BaseNode);
        }

        /// <summary>
        /// Starts a move drag with the selected node as its data. DoDragDrop blocks until the drag
        /// ends, and its result is discarded.
        /// </summary>
        private void dgObjects_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dgObjects.SelectedItem is BaseNode)
            {
                BaseNode node = dgObjects.SelectedItem as BaseNode;
                _ = DragDrop.DoDragDrop(dgObjects, node, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Finds the row under the drop point. Indices outside 0 to Count-1 are ignored. The moved
        /// node comes from SelectedItem, not from the dragged data.
        /// </summary>
        private void dgObjects_Drop(object sender, DragEventArgs e)
        {
            int index = Functions.RowIndex(new Functions.GetPosition(e.GetPosition), dgObjects);
            if (index >= 0 && index < dgObjects.Items.Count)
            {
                BranchNode selectedNode = dgObjects.SelectedItem as BranchNode;
                BranchNode moveToNode = dgObjects.Items[index] as BranchNode;
                projectHandler.MoveNode(selectedNode, moveToNode);
            }
        }

        #endregion

        #region IGUIView
        public void Init()
        {
        }

        /// <summary>
        /// Unbinds the rows but keeps the stored telegram.
        /// </summary>
        public void Reset()
        {
            dgObjects.ItemsSource = null;
        }

        /// <summary>
        /// Arguments that are not a TelegramNode are ignored.
        /// </summary>
        public void Update(object obj = null)
        {
            if (obj is TelegramNode)
            {
                telegram = obj as TelegramNode;
                // Clearing ItemsSource first makes the grid rebind even when the same Branches
                // list is passed again.
                dgObjects.ItemsSource = null;
                dgObjects.ItemsSource = telegram.Branches;
                // The heading shows the header of the telegram's parent, so Parent must be set.
                lblNode.Text = telegram.Parent.Header;
            }
        }

        public void Reload()
        {
        }

        public void Default()
        {
        }

        /// <summary>
        /// After this the selection handler sees no BaseNode and reports nothing.
        /// </summary>
        public void Unselect()
        {
            dgObjects.SelectedIndex = -1;
        }
        #endregion
    }
}
