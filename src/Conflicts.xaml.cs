/*
 * Shows the project's configuration conflicts in a grid and lets the user jump to the item each
 * one belongs to. The Update button and Reload both fetch a fresh InvalidProperty array from the
 * shared ProjectHandler and pass it to Update. Update rebinds the grid, recounts errors and
 * warnings, and sorts the rows by Type. Double-clicking a row sends that conflict's Branch back to
 * the same ProjectHandler, which displays it. Help opens a topic in a compiled help file.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Modbus2MBusConfig
{
    public partial class Conflicts : Window, IGUIView
    {
        private ProjectHandler projectHandler;

        public Conflicts(ProjectHandler projectHandler)
        {

            this.InitializeComponent();
            this.projectHandler = projectHandler;

        }

        // Methods

        private void dgConflicts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on empty space or on rows that are not InvalidProperty entries do
            // nothing.
            if (this.dgConflicts.SelectedItem != null)
            {
                if (this.dgConflicts.SelectedItem is InvalidProperty)
                {
                    InvalidProperty conflict = this.dgConflicts.SelectedItem as InvalidProperty;

                    // The branch's list view is shown first, then its basic properties, then its
                    // property list, all through the handler the window was built with.
                    this.projectHandler.DisplayListView(conflict.Branch);
                    this.projectHandler.DisplayBasicProperties(conflict.Branch);
                    this.projectHandler.DisplayProperties(conflict.Branch.Properties);
                }
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            InvalidProperty[] conflicts = this.projectHandler.GetConflicts();
            this.Update(conflicts);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SummarizeConflicts(InvalidProperty[] conflicts)
        {
            // Each entry is counted by its runtime type, so an array holding 3 ErroredProperty and
            // 2 WarnedProperty entries shows 3 and 2. An entry of neither type is left out of both
            // counts.
            int errors = conflicts.Count(p => p is ErroredProperty);
            int warns = conflicts.Count(p => p is WarnedProperty);

            this.txtErrors.Text = errors.ToString();
            this.txtWarnings.Text = warns.ToString();
        }

        private void SortByTypeAscending()
        {
            // Clearing first keeps a single "Type" sort description, however many times Update
            // runs.
            this.dgConflicts.Items.SortDescriptions.Clear();
            this.dgConflicts.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Type", System.ComponentModel.ListSortDirection.Ascending));
            // Refresh makes the grid apply the new sort to the rows it already shows.
            this.dgConflicts.Items.Refresh();
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            // The help file is looked up in the process's current working directory.
            System.Windows.Forms.Help.ShowHelp(null, System.Environment.CurrentDirectory + "\\Modbus2MBus.chm", "HM_Config_Conflicts.htm");
        }

        // IGUIView

        public void Init()
        {
        }

        public void Reset()
        {
            this.dgConflicts.ItemsSource = null;
        }

        public void Update(object obj = null)
        {
            // Null, which is the default argument, and any other type are ignored, so the grid
            // keeps its old rows.
            if (obj is InvalidProperty[])
            {
                // Setting the source to null first makes the grid rebind even when the same array
                // instance is passed again.
                this.dgConflicts.ItemsSource = null;
                this.dgConflicts.ItemsSource = obj as InvalidProperty[];
                this.SummarizeConflicts(obj as InvalidProperty[]);
                this.SortByTypeAscending();
            }

        }

        public void Reload()
        {
            InvalidProperty[] conflicts = this.projectHandler.GetConflicts();
            this.Update(conflicts);
        }

        public void Default()
        {

        }


        public void Unselect()
        {
            // An index of -1 clears the grid's selection.
            this.dgConflicts.SelectedIndex = -1;
        }
    }
}
