/*
 * Shows the project's node tree and turns selection, context-menu clicks, keys and drops into
 * calls on the shared ProjectHandler, which makes every change to the model. The handler supplies
 * the node collection through Update, and each selection change is reported back to it so it can
 * show the matching properties view. On each selection change a new context menu is built for the
 * node type, with its items enabled by that type and by the node the project currently holds for
 * pasting. Menu and key handlers all act on whatever node is selected at the moment they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
  /// <summary>
  /// A specialized view to control the representation of a tree.
  /// </summary>
  public partial class TreeView : UserControl, IGUIView
  {
    /// <summary>
    /// Reference to the assigned document handler.
    /// </summary>
    ProjectHandler projectHandler;

    /// <summary>
    /// Construct the tree view at a given document handler reference.
    /// </summary>
    /// <param name="projectHandler">The given document handler to reference.</param>
    public TreeView(ProjectHandler projectHandler)
    {
      InitializeComponent();
      this.projectHandler = projectHandler;
    }

    /// <summary>
    /// Callback for changing the selection of a tree item.
    /// 
    /// - select the appropriate context menu depending on the tree item type
    /// - select the appropriate properties view depending on the tree item type
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void tvTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // The menu is rebuilt on every selection so that paste reflects the copied node at that
      // moment; a selection that is none of these four types keeps the previous menu.
      if (tvTree.SelectedItem is ChannelNode)
      {
        tvTree.ContextMenu = ChannelMenu();
      }
      else if (tvTree.SelectedItem is DeviceNode)
      {
        tvTree.ContextMenu = DeviceMenu();
      }
      else if (tvTree.SelectedItem is TelegramNode)
      {
        tvTree.ContextMenu = TelegramMenu();
      }
      else if (tvTree.SelectedItem is ObjectNode)
      {
        tvTree.ContextMenu = ObjectMenu();
      }

      // Any BaseNode is reported to the handler, including types that get no menu here; a null
      // selection, such as after the source is cleared, is not reported.
      if (tvTree.SelectedItem is BaseNode)
      {
        projectHandler.TreeNodeSelected(tvTree.SelectedItem as BaseNode);
      }
    }

    /// <summary>
    /// Occurs whenever the selection of an item of a tree changes, i.e. another item is selected.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void tvTree_Selected(object sender, RoutedEventArgs e)
    {
      // SelectedItem yields the bound node rather than its container, so the TreeViewItem that
      // raised the Selected event is kept in Tag; Unselect relies on it to clear the selection.
      tvTree.Tag = e.OriginalSource;
    }

    /// <summary>
    /// Construct a channel context menu.
    /// </summary>
    /// <returns>The created context menu.</returns>
    private ContextMenu ChannelMenu()
    {
      ContextMenu cm = new ContextMenu();
      MenuItem addDeviceMenu = AddDeviceMenu();
      MenuItem cutMenu = CutMenu();
      MenuItem copyMenu = CopyMenu();
      MenuItem pasteMenu = PasteMenu();
      MenuItem removeMenu = RemoveMenu();
      
      // A channel only receives devices: cut, copy and remove stay off, and paste is on only when
      // the node held for pasting is a device.
      addDeviceMenu.IsEnabled = true;
      cutMenu.IsEnabled = false;
      copyMenu.IsEnabled = false;
      pasteMenu.IsEnabled = projectHandler.Project.CopiedNode is DeviceNode;
      removeMenu.IsEnabled = false;
      
      cm.Items.Add(addDeviceMenu);
      cm.Items.Add(new Separator());
      cm.Items.Add(cutMenu);
      cm.Items.Add(copyMenu);
      cm.Items.Add(pasteMenu);
      cm.Items.Add(removeMenu);
      
      return cm;
    }

    /// <summary>
    /// Construct a device context menu.
    /// </summary>
    /// <returns>The created context menu.</returns>
    private ContextMenu DeviceMenu()
    {
      ContextMenu cm = new ContextMenu();
      MenuItem addObjectMenu = AddObjectMenu();
      MenuItem cutMenu = CutMenu();
      MenuItem copyMenu = CopyMenu();
      MenuItem pasteMenu = PasteMenu();
      MenuItem removeMenu = RemoveMenu();

      // A device can be copied and removed but not cut; paste is on only when an object is held,
      // since objects are what this menu adds.
      cutMenu.IsEnabled = false;
      pasteMenu.IsEnabled = projectHandler.Project.CopiedNode is ObjectNode;

      cm.Items.Add(addObjectMenu);
      cm.Items.Add(new Separator());
      cm.Items.Add(cutMenu);
      cm.Items.Add(copyMenu);
      cm.Items.Add(pasteMenu);
      cm.Items.Add(removeMenu);

      return cm;
    }

    /// <summary>
    /// Construct a telegram context menu.
    /// </summary>
    /// <returns>The created context menu.</returns>
    private ContextMenu TelegramMenu()
    {
      ContextMenu cm = new ContextMenu();
      MenuItem addObjectMenu = AddObjectMenu();
      MenuItem cutMenu = CutMenu();
      MenuItem copyMenu = CopyMenu();
      MenuItem pasteMenu = PasteMenu();
      MenuItem removeMenu = RemoveMenu();

      // A telegram can only receive objects: cut, copy and remove are off, and paste needs a held
      // object node.
      cutMenu.IsEnabled = false;
      copyMenu.IsEnabled = false;
      pasteMenu.IsEnabled = projectHandler.Project.CopiedNode is ObjectNode;
      removeMenu.IsEnabled = false;

      cm.Items.Add(addObjectMenu);
      cm.Items.Add(new Separator());
      cm.Items.Add(cutMenu);
      cm.Items.Add(copyMenu);
      cm.Items.Add(pasteMenu);
      cm.Items.Add(removeMenu);

      return cm;
    }

    /// <summary>
    /// Construct an object context menu.
    /// </summary>
    /// <returns>The created context menu.</returns>
    private ContextMenu ObjectMenu()
    {
      ContextMenu cm = new ContextMenu();
      MenuItem addObjectMenu = AddObjectMenu();
      MenuItem cutMenu = CutMenu();
      MenuItem copyMenu = CopyMenu();
      MenuItem pasteMenu = PasteMenu();
      MenuItem removeMenu = RemoveMenu();

      // Paste is always off for an object; the add item still passes this object to the handler's
      // AddNode.
      pasteMenu.IsEnabled = false;

      cm.Items.Add(addObjectMenu);
      cm.Items.Add(new Separator());
      cm.Items.Add(cutMenu);
      cm.Items.Add(copyMenu);
      cm.Items.Add(pasteMenu);
      cm.Items.Add(removeMenu);

      return cm;
    }

    private MenuItem AddDeviceMenu()
    {
      return AddMenu(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Device.png"), ResourceLanguageHandler.getValue(401));
    }

    private MenuItem AddTelegramMenu()
    {
      return AddMenu(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Telegram.png"), ResourceLanguageHandler.getValue(402));
    }

    private MenuItem AddObjectMenu()
    {
      return AddMenu(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Object.png"), ResourceLanguageHandler.getValue(403));
    }

    /// <summary>
    /// All add items share the AddNode handler, which passes only the selected node to
    /// ProjectHandler.AddNode, so the icon and header are all that tell the add items apart.
    /// </summary>
    private MenuItem AddMenu(Uri image, string header)
    {
      MenuItem addMenu = new MenuItem
      {
        Icon = Functions.CreateImage(image),
        Header = header
      };
      addMenu.Click += new RoutedEventHandler(AddNode);
      return addMenu;
    }

    /// <summary>
    /// Each builder returns a new MenuItem wired to its own handler, so menus built for different
    /// selections never share items.
    /// </summary>
    private MenuItem CutMenu()
    {
      MenuItem cutMenu = new MenuItem
      {
        Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Cut.png")),
        Header = ResourceLanguageHandler.getValue(300)
      };
      cutMenu.Click += new RoutedEventHandler(CutNode);
      return cutMenu;
    }

    private MenuItem CopyMenu()
    {
      MenuItem copyMenu = new MenuItem
      {
        Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Copy.png")),
        Header = ResourceLanguageHandler.getValue(301)
      };
      copyMenu.Click += new RoutedEventHandler(CopyNode);
      return copyMenu;
    }

    private MenuItem PasteMenu()
    {
      MenuItem pasteMenu = new MenuItem
      {
        Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Paste.png")),
        Header = ResourceLanguageHandler.getValue(302)
      };
      pasteMenu.Click += new RoutedEventHandler(PasteNode);
      return pasteMenu;
    }

    private MenuItem RemoveMenu()
    {
      MenuItem removeMenu = new MenuItem
      {
        Icon = Functions.CreateImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Erase.png")),
        Header = ResourceLanguageHandler.getValue(404)
      };
      removeMenu.Click += new RoutedEventHandler(RemoveNode);
      return removeMenu;
    }

    /// <summary>
    /// SelectedItem is read at click time; a selection that is not a BaseNode reaches the handler
    /// as null through the as cast.
    /// </summary>
    private void AddNode(object sender, RoutedEventArgs e)
    {
      if (tvTree.SelectedItem != null)
      {
        projectHandler.AddNode(tvTree.SelectedItem as BaseNode);
      }
    }

    private void CutNode(object sender, RoutedEventArgs e)
    {
      if (tvTree.SelectedItem != null)
      {
        projectHandler.CutNode(tvTree.SelectedItem as BaseNode);
      }
    }

    private void CopyNode(object sender, RoutedEventArgs e)
    {
      if (tvTree.SelectedItem != null)
      {
        projectHandler.CopyNode(tvTree.SelectedItem as BaseNode);
      }
    }

    /// <summary>
    /// Paste and remove need a BranchNode target; any other selection is ignored rather than passed
    /// on as null.
    /// </summary>
    private void PasteNode(object sender, RoutedEventArgs e)
    {
      if (tvTree.SelectedItem is BranchNode)
      {
        projectHandler.PasteNode(tvTree.SelectedItem as BranchNode);
      }
    }

    private void RemoveNode(object sender, RoutedEventArgs e)
    {
      if (tvTree.SelectedItem is BranchNode)
      {
        projectHandler.RemoveNode(tvTree.SelectedItem as BranchNode);
      }
    }

    /// <summary>
    /// Select the last expanded node of a given parent.
    /// </summary>
    /// <param name="parent">The given parent.</param>
    private void SelectNewNode(BranchNode parent)
    {
      // Last throws on an empty Branches list, so the parent must already have at least one child;
      // if no container is found for that node, nothing is selected.
      BranchNode lastNode = parent.Branches.Last<BranchNode>();
      TreeViewItem newTreeViewItem = Functions.SearchForItem<TreeViewItem>(tvTree.Items, tvTree.ItemContainerGenerator, lastNode);
      if (newTreeViewItem != null)
      {
        newTreeViewItem.IsSelected = true;
      }
    }

    /// <summary>
    /// Callback for keyboard inputs.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void tvTree_KeyDown(object sender, KeyEventArgs e)
    {
      // Insert adds under every node type, while Delete is ignored on a channel, as in the channel
      // menu where remove is off; the key event is passed on as the RoutedEventArgs the menu
      // handlers take.
      if (tvTree.SelectedItem is ChannelNode)
      {
        if (e.Key == Key.Insert)
        {
          AddNode(sender, e);
        }
      }
      else if (tvTree.SelectedItem is DeviceNode)
      {
        if (e.Key == Key.Insert)
        {
          AddNode(sender, e);
        }
        else if (e.Key == Key.Delete)
        {
          RemoveNode(sender, e);
        }
      }
      else if (tvTree.SelectedItem is TelegramNode)
      {
        if (e.Key == Key.Insert)
        {
          AddNode(sender, e);
        }
        else if (e.Key == Key.Delete)
        {
          RemoveNode(sender, e);
        }
      }
      else if (tvTree.SelectedItem is ObjectNode)
      {
        if(e.Key == Key.Insert)
        {
          AddNode(sender, e);
        }
        else if(e.Key == Key.Delete)
        {
          RemoveNode(sender, e);
        }
      }
    }

    /// <summary>
    /// Initialize the view.
    /// </summary>
    public void Init()
    {

    }

    /// <summary>
    /// Reset the view to default values.
    /// </summary>
    public void Reset()
    {
      // Clearing ItemsSource empties the tree; the selection change this raises carries no
      // BaseNode, so the handler is not notified.
      tvTree.ItemsSource = null;
    }

    /// <summary>
    /// Update the current view.
    /// </summary>
    public void Update(object obj = null)
    {
      // Only an enumerable replaces the items; null or any other value leaves the current tree as
      // it is.
      if (obj is IEnumerable)
      {
        tvTree.ItemsSource = obj as IEnumerable;
      }
    }

    /// <summary>
    /// Reload the current view of GUI elements.
    /// </summary>
    public void Reload()
    {

    }

    /// <summary>
    /// Activate default values of the current view of GUI elements.
    /// </summary>
    public void Default()
    {

    }

    /// <summary>
    /// Ensure that no item of a tree view is selected.
    /// </summary>
    public void Unselect()
    {
      // Clearing goes through the container stored in Tag by tvTree_Selected, because the selected
      // node itself has no IsSelected to reset.
      if (tvTree.SelectedItem != null)
      {
        (tvTree.Tag as TreeViewItem).IsSelected = false;
      }
    }

    private void tvTree_MouseMove(object sender, MouseEventArgs e)
    {
      // A drag starts only while the left button alone is held over a selected node; the node
      // itself is the drag data, offered as a move.
      if ((tvTree.SelectedItem is BaseNode) && (e.LeftButton == MouseButtonState.Pressed) && (e.RightButton != MouseButtonState.Pressed))
      {
        DragDrop.DoDragDrop(tvTree, tvTree.SelectedItem, DragDropEffects.Move);
      }
    }

    private void tvTree_Drop(object sender, DragEventArgs e)
    {
      // Every format on the drag data is tried; for each one that yields a BranchNode while a
      // BranchNode lies under the drop point, the handler is asked to move the dragged node onto
      // that target.
      foreach (string format in e.Data.GetFormats())
      {
        BranchNode branchNodeDragged = e.Data.GetData(format) as BranchNode;
        // The target is found by looking up the tree item at the drop position relative to the
        // tree.
        BranchNode branchNodeTarget = Functions.ItemAtLocation<BranchNode>(tvTree, e.GetPosition(tvTree));
        if ((branchNodeDragged != null) && (branchNodeTarget != null))
        {
          projectHandler.MoveNode(branchNodeDragged, branchNodeTarget);
        }
      }
    }
  }
}
