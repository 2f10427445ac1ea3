/*
 * Shows and edits the basic properties of one selected object node: name, object id, read register
 * and Modbus data type, with the matching M-Bus type shown beside them. Update binds the view to
 * an object's properties and fills the fields; the input handlers then write every field back
 * through PropertyChanged and notify the ProjectHandler. The register input is filtered by a range
 * taken from the protocol of the device two levels above the object. While fields are filled from
 * code, the combo box handler is detached so that no write-back happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
  /// <summary>
  /// A specialized view to control the basic properties of an object.
  /// </summary>
  public partial class ObjectBasicPropertiesView : UserControl, IGUIView
  {
    /// <summary>
    /// A list of all Modbus data types.
    /// </summary>
    static ModbusDataTypes[] modbusDataTypes;

    /// <summary>
    /// Reference to the assigned document handler.
    /// </summary>
    ProjectHandler projectHandler;

    /// <summary>
    /// The properties of the currently selected object.
    /// </summary>
    ObjectProperties properties;

    /// <summary>
    /// Built once for the type, the data type list is shared by every instance of the view as the
    /// combo box source.
    /// </summary>
    static ObjectBasicPropertiesView()
    {
      modbusDataTypes = ListModbusDatatypes();
    }

    /// <summary>
    /// Construct the object basic properties view at a given document handler reference.
    /// </summary>
    /// <param name="projectHandler">The given document handler to reference.</param>
    public ObjectBasicPropertiesView(ProjectHandler projectHandler)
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
      // A commit runs only when the text differs from the stored name, so leaving the field
      // unchanged does not notify the handler; Select(0, 0) then drops any highlighted text.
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
    /// Occurs whenever the text of the field of the register read input changed. (Filter)
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtModbusRegister_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      try
      {
        // An object's parent is a telegram whose parent is the device, so Owner.Parent.Parent
        // reaches the device whose protocol sets the register range.
        DeviceProperties devProperties = (properties.Owner.Parent.Parent as DeviceNode).Properties as DeviceProperties;
        UInt64 minVal = 0;
        UInt64 maxVal = 0;

        // JBus accepts registers 0 to 65535; Modbus accepts 1 to 65536, one higher at both ends.
        if (devProperties.Protocol == Protocol.JBus)
        {
          minVal = 0;
          maxVal = 65535;
        }
        else
        {
          minVal = 1;
          maxVal = 65536;
        }

        // Setting Handled to true swallows the typed text, so input gets through only when
        // CheckTextBoxInput accepts it for this range.
        e.Handled = !Functions.CheckTextBoxInput<UInt32>(sender as TextBox, e, UInt32.TryParse, minVal, maxVal);
      }
      catch
      {
        // Any exception, for instance when no properties are bound yet or the owner chain holds no
        // device, rejects the keystroke.
        e.Handled = true;
      }
    }

    /// <summary>
    /// Occurs whenever the register read input field lost its focus.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtModbusRegister_LostFocus(object sender, RoutedEventArgs e)
    {
      // The comparison is on text: with 100 stored, the text "0100" differs from "100", so a
      // commit runs, parses it and stores 100.
      if (txtModbusRegister.Text != properties.RegisterRead.ToString())
      {
        PropertyChanged();
      }
    }

    /// <summary>
    /// Occurs after a key was pressed in the register read input field.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void txtModbusRegister_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        if (txtModbusRegister.Text != properties.RegisterRead.ToString())
        {
          PropertyChanged();
        }
      }
    }
    
    /// <summary>
    /// Callback for a change of the selection in Modbus data type combobox.
    /// </summary>
    /// <param name="sender">Object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void cmbModbusDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The M-Bus type is derived from the chosen Modbus type before the write-back, so the
      // display matches the new choice.
      txtMBusDataType.Text = Functions.ModbusToMBus((ModbusDataTypes)cmbModbusDataType.SelectedItem).ToString();
      PropertyChanged();
    }

    /// <summary>
    /// Changes the basic object properties.
    /// </summary>
    private void PropertyChanged()
    {
      // Blank or whitespace fields, and number fields that do not parse, keep their stored value;
      // all fields are written back together, so a commit from one field also applies edits
      // waiting in the others before the owner node is handed to the handler.
      properties.Name = string.IsNullOrWhiteSpace(txtName.Text) ? properties.Name : txtName.Text;
      properties.ObjectId = Byte.TryParse(txtObjectID.Text, out byte objectId) ? objectId : properties.ObjectId;
      properties.RegisterRead = UInt32.TryParse(txtModbusRegister.Text, out uint registerRead) ? registerRead : properties.RegisterRead;
      properties.ModbusDT = (ModbusDataTypes)cmbModbusDataType.SelectedItem;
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
      txtName.Text = "";
      txtObjectID.Text = "";
      txtModbusRegister.Text = "";
      txtMBusDataType.Text = "";

      // The handler is detached while the source and the INT16 default are set, so a reset does
      // not write into the properties of the object bound last.
      cmbModbusDataType.SelectionChanged -= cmbModbusDataType_SelectionChanged;
      cmbModbusDataType.ItemsSource = null;
      cmbModbusDataType.ItemsSource = modbusDataTypes;
      cmbModbusDataType.SelectedItem = ModbusDataTypes.INT16;
      cmbModbusDataType.SelectionChanged += cmbModbusDataType_SelectionChanged;
    }

    /// <summary>
    /// Update the current view.
    /// </summary>
    public void Update(object obj = null)
    {
      if (obj is ObjectNode)
      {
        ObjectNode objectNode = obj as ObjectNode;
        // The properties reference is replaced first, because every later handler reads and writes
        // through it.
        properties = objectNode.Properties as ObjectProperties;
        txtName.Text = properties.Name;
        txtObjectID.Text = properties.ObjectId.ToString();
        txtModbusRegister.Text = properties.RegisterRead.ToString();
        // Without detaching, setting the stored type would fire the selection handler and write
        // back before the remaining fields are filled.
        cmbModbusDataType.SelectionChanged -= cmbModbusDataType_SelectionChanged;
        cmbModbusDataType.SelectedItem = properties.ModbusDT;
        cmbModbusDataType.SelectionChanged += cmbModbusDataType_SelectionChanged;
        txtMBusDataType.Text = properties.MBusDT.ToString();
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

    /// <summary>
    /// List all Modbus data types.
    /// </summary>
    /// <returns>Returns a array of all Modbus data types</returns>
    private static ModbusDataTypes[] ListModbusDatatypes()
    {
      // Enum.GetValues returns the values sorted by their underlying numbers, which sets the order
      // in the combo box.
      List<ModbusDataTypes> Datatypes = new List<ModbusDataTypes>();
      foreach (ModbusDataTypes type in Enum.GetValues(typeof(ModbusDataTypes)))
      {
        Datatypes.Add(type);
      }
      return Datatypes.ToArray();
    }
  }
}
