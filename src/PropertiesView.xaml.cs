/*
 * Hosts a Windows Forms property grid inside WPF to edit the object passed to Update, and reports
 * each accepted edit to the ProjectHandler as a change of the project's selected node. An edit
 * that leaves a string property of a BaseProperties empty is undone by writing the old value back
 * through reflection, and it is not reported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Modbus2MBusConfig
{
    public partial class PropertiesView : System.Windows.Controls.UserControl, IGUIView
    {
        private ExtendedPropertyGrid propertiesGrid;
        ProjectHandler projectHandler;

        public PropertiesView(ProjectHandler projectHandler)
        {
            InitializeComponent();

            this.projectHandler = projectHandler;

            // The toolbar is hidden and the help area is white. Making the grid the
            // WindowsFormsHost child places it in the layout row.
            propertiesGrid = new ExtendedPropertyGrid();
            propertiesGrid.PropertyValueChanged += propertiesView_PropertyValueChanged;
            propertiesGrid.ToolbarVisible = false;
            propertiesGrid.HelpBackColor = System.Drawing.Color.White;

            host.Child = propertiesGrid;
        }

        #region Event handler
        private void propertiesView_PropertyValueChanged(object o, PropertyValueChangedEventArgs e)
        {
            // Example: clearing a text field to "" restores its previous text and returns before
            // PropertyChanged is called. The notification that does go out names
            // Project.SelectedNode, not the grid's object.
            if (propertiesGrid.SelectedObject is BaseProperties &&
            e.ChangedItem.Value is string &&
            e.ChangedItem.Value.ToString() == string.Empty)
            {
                DiscardNewValue(propertiesGrid.SelectedObject as BaseProperties, e.ChangedItem.PropertyDescriptor.Name, e.OldValue);
                return;
            }

            projectHandler.PropertyChanged(projectHandler.Project.SelectedNode);
        }

        /// <summary>
        /// Looks the property up by the name the grid reports and sets the old value back on the
        /// same object.
        /// </summary>
        private void DiscardNewValue(BaseProperties properties, string propertyName, Object oldValue)
        {
            properties.GetType().GetProperty(propertyName).SetValue(properties, oldValue, null);
        }
        #endregion


        public void SetDescriptionAreaHeight(int height)
        {
            propertiesGrid.DescriptionAreaHeight = height;
        }

        #region IGUIView
        public void Init()
        {
        }

        public void Reset()
        {
            propertiesGrid.SelectedObject = null;
        }

        /// <summary>
        /// Any object is shown, including null. The heading changes only for BaseProperties, where
        /// it takes the Owner's header; otherwise it keeps the previous text.
        /// </summary>
        public void Update(object obj = null)
        {
            propertiesGrid.SelectedObject = obj;

            if (obj is BaseProperties)
            {
                BaseProperties properties = obj as BaseProperties;

                lblNode.Text = properties.Owner.Header;
            }
        }

        public void Reload()
        {
            // Re-reads the values from the selected object, so changes made elsewhere become
            // visible.
            propertiesGrid.Refresh();
        }

        public void Default()
        {
        }

        public void Unselect()
        {
        }
        #endregion
    }
}
