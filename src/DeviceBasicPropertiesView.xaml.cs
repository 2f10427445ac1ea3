/*
 * Shows and edits the basic properties of the selected device node: name, slave address and
 * primary address. Update binds the view to the device's properties and fills the fields; each
 * field commits on Return or on losing focus when its text differs from the stored value. A commit
 * writes all three fields back through PropertyChanged and tells the ProjectHandler which node
 * changed. Typed characters in the address fields are filtered against fixed byte ranges.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Modbus2MBusConfig
{
  /// <summary>
  /// A specialized view to control the basic properties of a device.
  /// </summary>
  public partial class DeviceBasicPropertiesView : UserControl, IGUIView
  {
    /// <summary>
    /// Reference to the assigned document handler.
    /// </summary>
    ProjectHandler projectHandler;

    /// <summary>
    /// The properties of the currently selected device.
    /// </summary>
    DeviceProperties properties;

    /// <summary>
    /// Construct the device basic properties view at a given document handler reference.
    /// </summary>
    /// <param name="projectHandler">The given document handler to reference.</param>
    public DeviceBasicPropertiesView(ProjectHandler projectHandler)
    {
      InitializeComponent();
      this.projectHandler = projectHandler;
    }

    /// <summary>
    /// Occurs whenever the node name lost its focus.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtName_LostFocus(object sender, RoutedEventArgs e)
    {
      // A commit runs only when the text differs from the stored name; Select(0, 0) then drops any
      // highlighted text.
      if (properties.Name != txtName.Text)
      {
        PropertyChanged();
      }
      txtName.Select(0, 0);
    }

    /// <summary>
    /// Callback for keyboard inputs in the field of the node name.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtName_KeyDown(object sender, KeyEventArgs e)
    {
      if ((e.Key == Key.Return) && (properties.Name != txtName.Text))
      {
        PropertyChanged();
        txtName.Select(0, 0);
      }
    }

    /// <summary>
    /// Occurs whenever the text of the field of the slave address input changed. (Filter)
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtSlaveAddress_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      try
      {
        // Slave addresses are limited to 1 through 247; keystrokes that CheckTextBoxInput rejects
        // are swallowed by setting Handled.
        e.Handled = !Functions.CheckTextBoxInput<Byte>(sender as TextBox, e, Byte.TryParse, 1, 247);
      }
      catch
      {
        // Any exception from the check also rejects the keystroke.
        e.Handled = true;
      }
    }

    /// <summary>
    /// Occurs whenever the slave address Address input field lost its focus.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtSlaveAddress_LostFocus(object sender, RoutedEventArgs e)
    {
      // The comparison is on text: with 5 stored, "05" differs from "5", so a commit runs, parses
      // it and stores 5 again.
      if (properties.SlaveAddress.ToString() != txtSlaveAddress.Text)
      {
        PropertyChanged();
      }
    }

    /// <summary>
    /// Occurs after a key was pressed in the slave address input field.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtSlaveAddress_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        if (properties.SlaveAddress.ToString() != txtSlaveAddress.Text)
        {
          PropertyChanged();
        }
      }
    }

    /// <summary>
    /// Occurs whenever the text of the field of the Primary Address input changed. (Filter)
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtPrimary_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      try
      {
        // Primary addresses accept 0 through 250.
        e.Handled = !Functions.CheckTextBoxInput<Byte>(sender as TextBox, e, Byte.TryParse, 0, 250);
      }
      catch
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Occurs whenever the Primary Address input field lost its focus.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtPrimaryAddress_LostFocus(object sender, RoutedEventArgs e)
    {
      if (properties.PrimaryAddress.ToString() != txtPrimaryAddress.Text)
      {
        PropertyChanged();
      }
    }

    /// <summary>
    /// Occurs after a key was pressed in the Primary Address input field.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtPrimaryAddress_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        if (properties.PrimaryAddress.ToString() != txtPrimaryAddress.Text)
        {
          PropertyChanged();
        }
      }
    }

    /// <summary>
    /// Changes the basic device properties.
    /// </summary>
    private void PropertyChanged()
    {
      // Blank fields, and address fields that do not parse, keep their stored value; all three
      // fields are written each time, so one commit also applies edits waiting in the others.
      properties.Name = string.IsNullOrWhiteSpace(txtName.Text) ? properties.Name : txtName.Text;
      properties.SlaveAddress = Byte.TryParse(txtSlaveAddress.Text, out byte slaveAddress) ? slaveAddress : properties.SlaveAddress;
      properties.PrimaryAddress = Byte.TryParse(txtPrimaryAddress.Text, out byte primaryAddress) ? primaryAddress : properties.PrimaryAddress;
      // The handler receives the owning node, not the properties object.
      projectHandler.BasicPropertyChanged(properties.Owner);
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
      // Only the texts are cleared; the properties reference from the last Update is kept.
      txtName.Text = "";
      txtSlaveAddress.Text = "";
      txtPrimaryAddress.Text = "";
    }

    /// <summary>
    /// Update the current view.
    /// </summary>
    public void Update(object obj = null)
    {
      if (obj is DeviceNode)
      {
        DeviceNode deviceNode = obj as DeviceNode;
        // The properties reference is replaced first, because every later handler reads and writes
        // through it.
        properties = deviceNode.Properties as DeviceProperties;
        txtName.Text = properties.Name;
        txtSlaveAddress.Text = properties.SlaveAddress.ToString();
        txtPrimaryAddress.Text = properties.PrimaryAddress.ToString();
        // The header line shows the same stored name as the editable field.
        txtNode.Text = properties.Name;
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
    /// Ensure that no element of the current GUI view is selected.
    /// </summary>
    public void Unselect()
    {
      
    }
  }
}
