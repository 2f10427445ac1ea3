/*
 * Hosts the main editor window, which builds every view, wires them to one shared project handler
 * and sends each menu, toolbar and command action to that handler. Start-up runs in a fixed order:
 * read or create the settings file, pick the stored language, read the section tables from the ini
 * file, build the views, then set the texts and title. The project handler calls back through the
 * public Enable, Set, Notify and Display methods to keep buttons, views, title and status bar in
 * step with the selected node and the saved state. On close the user may save pending work, and
 * the language and window size are written back to the settings file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

using Piigab.Wpf.Localization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMainWindow
    {
        #region Properties
        /// <summary>
        /// Each view below is created once in InitializeGUI with the shared project handler and
        /// reused for every project; none exists before that call.
        /// </summary>
        private TreeView treeView;
        private ListViewChannel listViewChannel;
        private ListViewDevice listViewDevice;
        private PropertiesView propertiesView;
        private FileInfoView fileInfoView;
        private SummaryView summaryView;

        private DeviceBasicPropertiesView basicPropertyViewDevice;
        private ObjectBasicPropertiesView basicPropertyViewObject;

        private Conflicts conflictsWindow;

        /// <summary>
        /// Holds the stored settings; the last language and window size are read from it at
        /// start-up and written back to it in Window_Closing.
        /// </summary>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Every view that ResetGUI must clear; it stays empty until InitializeGUI fills it with
        /// the eight views.
        /// </summary>
        private List<IGUIView> views = new List<IGUIView>();

        /// <summary>
        /// One handler owns the open project, its selected node and its copied node; every view and
        /// this window act on the project only through it.
        /// </summary>
        private ProjectHandler projectHandler = new ProjectHandler();
        #endregion

        #region Public
        #region GUI toolbar and menu methods
        /// <summary>
        /// Turns on saving, text export and the conflict check together, since all of them need an
        /// open project.
        /// </summary>
        public void EnableSaveButtons()
        {
            btnSave.IsEnabled = true;
            btnSaveAs.IsEnabled = true;

            menuSave.IsEnabled = true;
            menuSaveAs.IsEnabled = true;

            menuExport.IsEnabled = true;
            menuExportTextFile.IsEnabled = true;

            btnCheckForConflicts.IsEnabled = true;
            menuCheckForConflicts.IsEnabled = true;
        }

        /// <summary>
        /// Turns off everything EnableSaveButtons turns on, plus every add and remove action,
        /// leaving no action that needs an open project.
        /// </summary>
        public void DisableGUI()
        {
            btnSave.IsEnabled = false;
            btnSaveAs.IsEnabled = false;

            menuSave.IsEnabled = false;
            menuSaveAs.IsEnabled = false;

            // All five flags false, so no channel, device, telegram, object or remove action is
            // left on.
            EnableNodeButtons(false, false, false, false, false);

            menuExport.IsEnabled = false;
            menuExportTextFile.IsEnabled = false;

            btnCheckForConflicts.IsEnabled = false;
            menuCheckForConflicts.IsEnabled = false;
        }

        /// <summary>
        /// Clears the content of all registered views; before InitializeGUI has run the list is
        /// empty and nothing happens.
        /// </summary>
        public void ResetGUI()
        {
            foreach(IGUIView v in views)
            {
                v.Reset();
            }
        }

        /// <summary>
        /// Sets each add or remove button and its menu item to the same flag, so toolbar and menu
        /// never disagree.
        /// </summary>
        public void EnableNodeButtons(bool channel, bool device, bool telegram, bool obj, bool remove)
        {
            btnChannel.IsEnabled = channel;
            btnDevice.IsEnabled = device;
            btnTelegram.IsEnabled = telegram;
            btnObject.IsEnabled = obj;
            btnRemove.IsEnabled = remove;

            menuChannel.IsEnabled = channel;
            menuDevice.IsEnabled = device;
            menuTelegram.IsEnabled = telegram;
            menuObject.IsEnabled = obj;
            menuRemove.IsEnabled = remove;
        }

        /// <summary>
        /// Picks the add and remove actions allowed for the kind of node selected; a null node or
        /// any other type leaves the buttons as they were.
        /// </summary>
        public void EnableNodeButtons(BaseNode node)
        {
            if (node is ChannelNode)
            {
                // A channel only takes new devices, and the channel itself cannot be removed.
                EnableNodeButtons(false, true, false, false, false);
                return;
            }
            else if (node is DeviceNode)
            {
                // Devices, telegrams and objects allow adding a device or an object and can be
                // removed.
                EnableNodeButtons(false, true, false, true, true);
                return;
            }
            else if (node is TelegramNode)
            {
                EnableNodeButtons(false, true, false, true, true);
                return;
            }
            else if (node is ObjectNode)
            {
                EnableNodeButtons(false, true, false, true, true);
                return;
            }
        }

        public void EnableEditMenuButtons(bool cut, bool copy, bool paste)
        {
            btnCut.IsEnabled = cut;
            btnCopy.IsEnabled = copy;
            btnPaste.IsEnabled = paste;

            menuCut.IsEnabled = cut;
            menuCopy.IsEnabled = copy;
            menuPaste.IsEnabled = paste;
        }

        /// <summary>
        /// Cut, copy and paste follow the selected node's kind; paste is on only when the copied
        /// node is a kind the selection can hold, so a channel takes a device and a device or
        /// telegram takes an object.
        /// </summary>
        public void EnableEditMenuButtons(BaseNode node)
        {
            if (node is ChannelNode)
            {
                // Example: with a device on the clipboard and the channel selected, this becomes
                // (false, false, true).
                EnableEditMenuButtons(false, false, projectHandler.Project.CopiedNode is DeviceNode);
                return;
            }
            else if (node is DeviceNode)
            {
                EnableEditMenuButtons(false, true, projectHandler.Project.CopiedNode is ObjectNode);
                return;
            }
            else if (node is TelegramNode)
            {
                EnableEditMenuButtons(false, false, projectHandler.Project.CopiedNode is ObjectNode);
                return;
            }
            else if (node is ObjectNode)
            {
                // An object can be cut or copied but holds no children, so paste stays off.
                EnableEditMenuButtons(true, true, false);
            }
        }

        /// <summary>
        /// Save actions need the node kind being saved to be selected, while load actions need a
        /// node that can hold the loaded kind, such as a channel for a device or a device or
        /// telegram for an object.
        /// </summary>
        public void EnableProjectMenuButtons(BaseNode node)
        {
            menuSaveDevice.IsEnabled = node is DeviceNode;
            menuSaveTelegram.IsEnabled = node is TelegramNode;
            menuSaveObject.IsEnabled = node is ObjectNode;

            menuLoadDevice.IsEnabled = node is ChannelNode;
            menuLoadTelegram.IsEnabled = node is DeviceNode;
            menuLoadObject.IsEnabled = node is TelegramNode || node is DeviceNode;

            // Only devices and objects can be reordered; EnableMoveButtons then narrows this by
            // position, before the toolbar buttons copy the menu items.
            menuMoveUp.IsEnabled = node is DeviceNode || node is ObjectNode;
            menuMoveDown.IsEnabled = node is DeviceNode || node is ObjectNode;

            EnableMoveButtons();

            btnMoveUp.IsEnabled = menuMoveUp.IsEnabled;
            btnMoveDown.IsEnabled = menuMoveDown.IsEnabled;
        }

        /// <summary>
        /// Example: with three siblings, index 0 turns move up off and keeps move down on, index 2
        /// does the opposite, and with a single sibling both are off.
        /// </summary>
        private void EnableMoveButtons()
        {
            // Only a device or an object selection is checked, because only their parent is
            // treated as a branch that holds them.
            if(projectHandler.Project.SelectedNode is DeviceNode || projectHandler.Project.SelectedNode is ObjectNode)
            {
                BranchNode parent = projectHandler.Project.SelectedNode.Parent as BranchNode;
                int index = parent.Branches.IndexOf(projectHandler.Project.SelectedNode as BranchNode);
                menuMoveUp.IsEnabled = parent.Branches.Count > 1 && index > 0;
                menuMoveDown.IsEnabled = parent.Branches.Count > 1 && index < parent.Branches.Count() - 1;
            }
        }

        /// <summary>
        /// Writes one line to the status bar; each new message replaces the last one.
        /// </summary>
        public void ShowStatusMessage(string message)
        {
            sbiStatus.Content = message;
        }
        #endregion

        #region Views and their properties
        /// <summary>
        /// A channel shows its own list, while devices, telegrams and objects share the device
        /// list; any other node type leaves the current list in place.
        /// </summary>
        public void SetListViewContent(BranchNode node)
        {
            if (node is ChannelNode)
            {
                ccListView.Content = listViewChannel;
            }
            else if(node is DeviceNode || node is TelegramNode || node is ObjectNode)
            {
                ccListView.Content = listViewDevice;
            }
        }

        /// <summary>
        /// Swaps the upper middle panel for the selection: an empty control for a channel, the
        /// shared device view for devices and telegrams, and the object view for objects.
        /// </summary>
        public void SetBasicPropertyViewContent(BranchNode node)
        {
            if (node is ChannelNode)
            {
                ccBasicPropertiesView.Content = new UserControl();
                ccBasicPropertiesView.IsEnabled = true;
            }
            else if (node is DeviceNode || node is TelegramNode)
            {
                ccBasicPropertiesView.Content = basicPropertyViewDevice;
                ccBasicPropertiesView.IsEnabled = true;
            }
            else if (node is ObjectNode)
            {
                ccBasicPropertiesView.Content = basicPropertyViewObject;
                ccBasicPropertiesView.IsEnabled = true;
            }
        }

        /// <summary>
        /// An empty control takes the panel's place, so no node's basic properties stay on screen.
        /// </summary>
        public void ClearBasicPropertyViewContent()
        {
            ccBasicPropertiesView.Content= new ContentControl();
        }
        #endregion

        #region Notifications
        /// <summary>
        /// The asterisk after the project title marks unsaved changes; NotifyProjectSaved writes
        /// the same title without it.
        /// </summary>
        public void NotifyProjectUnsaved()
        {
            if (projectHandler.Project != null)
            {
                Title = string.Format("{0}* - Contoso Modbus2MBus Config", projectHandler.Project.Title);
            }
        }

        public void NotifyProjectSaved()
        {
            if (projectHandler.Project != null)
            {
                Title = string.Format("{0} - Contoso Modbus2MBus Config", projectHandler.Project.Title);
                // Refreshes the file details view from the project's current file, so it shows the
                // file just written.
                fileInfoView.Update(projectHandler.Project.XmlFile);
            }
        }

        public void NotifyNoProject()
        {
            // Resource text 17 stands in for the project title while no project is open.
            Title = string.Format("{0} - Contoso Modbus2MBus Config", ResourceLanguageHandler.getValue(17));
        }
        #endregion

        /// <summary>
        /// Shows the icon and header of the node being held for paste in the status bar.
        /// </summary>
        public void DisplayCopiedNode(BaseNode node)
        {
            imgCopiedNodeImage.Source = node.Image;
            lblCopiedNodeHeader.Content = node.Header;
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            // The controls named in the markup must exist before InitializeApplication uses them.
            InitializeComponent();

            InitializeApplication();
        }

        /// <summary>
        /// Initilize of the application. I.e. reading of configuration and constants files
        /// </summary>
        private void InitializeApplication()
        {
            // Order matters here: the language comes from the settings file, the views must exist
            // before LanguageChanged uses them, and ApplicationTitle runs last so its title
            // replaces the one NotifyNoProject sets.
            try
            {
                // Initilize the configuration file
                InitializeConfigurationFile();

                // Get available languages
                InitializeLanguages("English (English)", Configuration.LastLanguage);

                // Initilize the ini and xml files
                InitResourceFiles();

                // Initilize the GUI
                InitializeGUI(Configuration.ApplicationSize);
                LanguageChanged();

                // Set the title of the application
                ApplicationTitle();
            }
            catch (Exception e)
            {
                // Any start-up failure, such as a missing ini file or no languages, is reported
                // and the window is closed, because the editor cannot run half-initialised.
                DisplayException(e);
                // No recovery, close the application
                Close();
            }
        }

        /// <summary>
        /// Builds a message from the exception text and, when present, the inner exception's text
        /// after a blank line.
        /// </summary>
        private void DisplayException(Exception e)
        {
            string title = "Unable to start Contoso Modbus2MBus Config";
            StringBuilder builder = new StringBuilder();
            builder.Append(e.Message);
            builder.Append(System.Environment.NewLine);
            if (e.InnerException != null)
            {
                builder.Append(System.Environment.NewLine + System.Environment.NewLine);
                builder.Append("Inner exception:");
                builder.Append(System.Environment.NewLine);
                builder.Append(e.InnerException.Message);
            }
            MessageBox.Show(builder.ToString(), title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Initilize the configuration file. First it checks if there exists a configuration file
        /// (in %PROGRAMDATA% directory). If it does not exists, it creates a new configuration file
        /// with default values. After the creation it reads the configuration file and does preparations.
        /// </summary>
        private void InitializeConfigurationFile()
        {
            // Settings live under the common application data folder, shared by all users, in a
            // vendor folder and then an application folder.
            String programDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            // Create company directory
            programDataPath += "\\Contoso\\";
            if (!Directory.Exists(programDataPath))
            {
                Directory.CreateDirectory(programDataPath);
            }

            // Create Modbus2MBus configuration directory
            programDataPath += "\\Modbus2MBusConfig\\";
            if (!Directory.Exists(programDataPath))
            {
                Directory.CreateDirectory(programDataPath);
            }

            // Create configuration file
            programDataPath += "ConfigurationFile.xml";
            if (!File.Exists(programDataPath))
            {
                // Create returns an open stream that is closed at once, so the file is free before
                // default content is written into it.
                File.Create(programDataPath).Close();
                Configuration.InsertDefaultContent(new FileInfo(programDataPath));
            }

            // Read configuration file
            Configuration = new Configuration(new FileInfo(programDataPath));
        }

        /// <summary>
        /// Check that there was languages found, where the current locale language has been set
        /// 
        /// The localization framework is being used 
        /// http://localization.codeplex.com/
        /// </summary>
        private void InitializeLanguages(string defaultLanguage, string lastLanguage)
        {
            // Throws if no language resources are found, and InitializeApplication then closes the
            // application.
            ResourceLanguageHandler.InitLanguageHandler(defaultLanguage);
            if (ResourceLanguageHandler.AvailableLanguages.Count == 0)
            {
                throw new Exception("No languages was found");
            }
            // Switches the localization library's culture to the language saved in the settings.
            CultureManager.CurrentLanguageName = lastLanguage;
        }

        /// <summary>
        /// Initilize the resource files
        /// </summary>
        private void InitResourceFiles()
        {
            // A missing or unreadable ini file is fatal: it is rethrown as FileNotFoundException
            // and stops start-up.
            IniFile iniFile = null;
            try
            {
                // Locate the correct ini file
                iniFile = new IniFile(System.Environment.CurrentDirectory + "\\MBusConf.ini");
            }
            catch (Exception e)
            {
                throw new FileNotFoundException(ResourceLanguageHandler.getValue(2200), e);
            }

            // A failure while reading the sections is only reported, and start-up goes on with
            // whatever was read.
            try
            {
                DeviceProperties.Mediums = iniFile.ReadSection("MEDIA_VARIABLE");

                // VIFs           
                ObjectProperties.VIFs = iniFile.ReadSection("VIF");
                ObjectProperties.VifFBs = iniFile.ReadSection("VIFE_FB");
                ObjectProperties.VifFDs = iniFile.ReadSection("VIFE_FD");
            }
            catch
            {
                MessageBox.Show(ResourceLanguageHandler.getValue(2201));
            }
        }

        /// <summary>
        /// Initilize the GUI
        /// </summary>
        /// <param name="applicationSize"> Array that contains the size of the application [width, height] </param>
        private void InitializeGUI(Size applicationSize)
        {
            // Size of the application
            this.Width = applicationSize.Width;
            // Restores the window size saved at the last close.
            this.Height = applicationSize.Height;

            // Device menu item properties
            basicPropertyViewDevice = new DeviceBasicPropertiesView(projectHandler);

            // Properties menu item properties
            basicPropertyViewObject = new ObjectBasicPropertiesView(projectHandler);
            propertiesView = new PropertiesView(projectHandler);
            ccPropertiesView.Content = propertiesView;

            // List view components
            listViewChannel = new ListViewChannel(projectHandler);
            listViewDevice = new ListViewDevice(projectHandler);

            // TreeView view
            treeView = new TreeView(projectHandler);
            ccTreeView.Content = treeView;

            // File info view
            fileInfoView = new FileInfoView();
            ccFileInfoView.Content = fileInfoView;

            // Summary info view
            summaryView = new SummaryView();
            ccSummaryView.Content = summaryView;

            // Add handlers
            projectHandler.SetGuiViews(this, treeView, listViewChannel, listViewDevice, propertiesView, basicPropertyViewDevice,
                basicPropertyViewObject, fileInfoView, summaryView);

            views.Add(treeView);
            views.Add(listViewChannel);
            views.Add(listViewDevice);
            views.Add(propertiesView);
            views.Add(fileInfoView);
            views.Add(summaryView);

            views.Add(basicPropertyViewDevice);
            views.Add(basicPropertyViewObject);

            // Some preparations (basic view can not be null, default to a device view)
            ccListView.Content = listViewDevice;
            ccBasicPropertiesView.Content = basicPropertyViewDevice;
        }

        private void ReadConfigurationFileParameters()
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window is loaded and fixes the properties view's description area at
            // 100 units.
            propertiesView.SetDescriptionAreaHeight(100);
        }

        private void UpdateToolTips()
        {
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            NewProject();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenProject();
        }

        // ButtonClick works for a normal Button, not for a ToolbarButton
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The conflict summary is only informative; saving goes ahead whatever it reports.
            InformationAboutConflicts();
            SaveProject();
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            InformationAboutConflicts();
            SaveProjectAs();
        }

        private void menuPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        private void menuExportPDF_Click(object sender, RoutedEventArgs e)
        {

        }

        private void menuExportExcel_Click(object sender, RoutedEventArgs e)
        {

        }

        private void menuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnCut_Click(object sender, RoutedEventArgs e)
        {
            // Cut, copy and paste do nothing without a project and a selected node, because the
            // keyboard commands reach these handlers even when the buttons are off.
            if(projectHandler.Project == null || projectHandler.Project.SelectedNode == null)
            {
                return;
            }
            projectHandler.CutNode(projectHandler.Project.SelectedNode);
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (projectHandler.Project == null || projectHandler.Project.SelectedNode == null)
            {
                return;
            }
            projectHandler.CopyNode(projectHandler.Project.SelectedNode);
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            if (projectHandler.Project == null || projectHandler.Project.SelectedNode == null)
            {
                return;
            }
            projectHandler.PasteNode(projectHandler.Project.SelectedNode);
        }

        /// <summary>
        /// One handler serves the device, telegram and object save items; the menu state set in
        /// EnableProjectMenuButtons decides which one can be used.
        /// </summary>
        private void menuSaveNodeIndividually_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Filter = "XML files (*.xml)|*.xml";
            if (projectHandler.Project.SelectedNode is DeviceNode)
            {
                // Suggests the file name from the node header, for example a device headed Meter1
                // gives Meter1_dev; a telegram gets no suggestion.
                saveDialog.FileName = String.Format("{0}_{1}", projectHandler.Project.SelectedNode.Header, "dev");
            }
            else if (projectHandler.Project.SelectedNode is ObjectNode)
            {
                saveDialog.FileName = String.Format("{0}_{1}", projectHandler.Project.SelectedNode.Header, "obj");
            }
            System.Windows.Forms.DialogResult result = saveDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileInfo fil = new FileInfo(saveDialog.FileName);
                    projectHandler.SaveNodeIndividually(projectHandler.Project.SelectedNode, fil);
                }
                catch
                {
                    // The error only names the target file and does not pass on the exception's
                    // text.
                    MessageBox.Show(ResourceLanguageHandler.getValue(2205) + " " + saveDialog.FileName, ResourceLanguageHandler.getValue(2209), MessageBoxButton.OK, MessageBoxImage.Information);
                    ShowStatusMessage(ResourceLanguageHandler.getValue(2205) + " " + saveDialog.FileName);
                }
            }
        }

        /// <summary>
        /// The loaded node goes under the selected node, which EnableProjectMenuButtons only allows
        /// when it can hold the loaded kind.
        /// </summary>
        private void menuLoadNodeIndividually_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
            openDialog.Filter = "XML files (*.xml)|*.xml";
            System.Windows.Forms.DialogResult result = openDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileInfo fil = new FileInfo(openDialog.FileName);
                    projectHandler.LoadNodeIndividually(projectHandler.Project.SelectedNode, fil);
                }
                catch
                {
                    MessageBox.Show(ResourceLanguageHandler.getValue(2206) + " " + openDialog.FileName, ResourceLanguageHandler.getValue(2208), MessageBoxButton.OK, MessageBoxImage.Information);
                    ShowStatusMessage(ResourceLanguageHandler.getValue(2206) + " " + openDialog.FileName);
                }
            }
        }

        private void menuLanguage_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, so LanguageChanged runs only after it closes, and it runs even
            // when the language was left unchanged.
            Languages languages = new Languages();
            languages.ShowDialog();
            LanguageChanged();
        }

        private void menuHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help file is looked up in the process's current directory, not in the folder of
            // the executable.
            System.Windows.Forms.Help.ShowHelp(null, System.Environment.CurrentDirectory + "\\Modbus2MBus.chm");
        }

        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        private void ToolBarAddChannel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ToolBarAddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Do not care if project is null, it cannot push this butto if no project is open

            ChannelNode channel = projectHandler.Project.Root.ChannelNode;
            projectHandler.AddNode(channel);
        }

        private void ToolBarAddTelegram_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ToolBarAddObject_Click(object sender, RoutedEventArgs e)
        {
            // Do not care if project is null, it cannot push this butto if no project is open

            // Depending on which type is open
            if (projectHandler.Project.SelectedNode is DeviceNode)
            {
                projectHandler.AddNode();
            }
            else if(projectHandler.Project.SelectedNode is TelegramNode)
            {
                projectHandler.AddNode();
            }
            else if (projectHandler.Project.SelectedNode is ObjectNode)
            {
                projectHandler.AddNode();
            }
        }

        private void ToolBarRemoveNode_Click(object sender, RoutedEventArgs e)
        {
            // Only branch nodes can be removed; anything else is ignored.
            if (projectHandler.Project.SelectedNode is BranchNode)
            {
                projectHandler.RemoveNode(projectHandler.Project.SelectedNode as BranchNode);
            }
        }

        private void ToolBarMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (projectHandler.Project.SelectedNode != null && projectHandler.Project.SelectedNode is BranchNode)
            {
                projectHandler.MoveNodeUp(projectHandler.Project.SelectedNode as BranchNode);
            }
        }

        private void ToolBarMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (projectHandler.Project.SelectedNode != null && projectHandler.Project.SelectedNode is BranchNode)
            {
                projectHandler.MoveNodeDown(projectHandler.Project.SelectedNode as BranchNode);
            }
        }

        private void btnCheckForConflicts_Click(object sender, RoutedEventArgs e)
        {
            DisplayConflicts();
        }

        /// <summary>
        /// Save project dialog, if answered yes, else do not save. Returns the MessageBoxResult (Cancel if 'Cancel' has been selected) 
        /// </summary>
        private MessageBoxResult SaveOpenedProject()
        {
            // Returns None when no open project has unsaved changes, so callers stop only on
            // Cancel; No discards the changes and Yes saves them first. A Yes whose save is
            // cancelled or fails gives Cancel, so the changes stay.
            MessageBoxResult result = MessageBoxResult.None;
            if (projectHandler.ProjectOpenAndNotSaved())
            {
                // Display dialog
                result = MessageBox.Show(ResourceLanguageHandler.getValue(2204), ResourceLanguageHandler.getValue(2209), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    SaveProject();
                    if (projectHandler.ProjectOpenAndNotSaved())
                        result = MessageBoxResult.Cancel;
                }
            }
            return result;
        }

        /// <summary>
        /// Create a new project, if the open project was not saved, save it first
        /// </summary>
        private void NewProject()
        {
            // A cancelled save prompt keeps the current project open and unchanged.
            if (SaveOpenedProject() == MessageBoxResult.Cancel)
            {
                // Abort
                return;
            }
            // The conflicts window lists the old project, so it is closed before the new one
            // replaces it.
            CloseAdditionalWindows();
            projectHandler.NewProject();
        }

        /// <summary>
        /// Open a project, if the open project was not saved save it first. Open
        /// a open file dialog, where the project file can be browsed, and then opens the project.
        /// </summary>
        private void OpenProject()
        {
            if (SaveOpenedProject() == MessageBoxResult.Cancel)
            {
                // Abort
                return;
            }

            // Open file dialog
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
            openDialog.Filter = "XML files (*.xml)|*.xml";
            System.Windows.Forms.DialogResult result = openDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Any failure to read the file is shown with the exception's message both in a
                // dialog and in the status bar.
                try
                {
                    FileInfo fil = new FileInfo(openDialog.FileName);
                    CloseAdditionalWindows();
                    projectHandler.OpenProject(fil);
                }
                catch (Exception e)
                {
                    string error = String.Format("{0} {1}", ResourceLanguageHandler.getValue(2202), e.Message);
                    MessageBox.Show(error, ResourceLanguageHandler.getValue(2208), MessageBoxButton.OK, MessageBoxImage.Information);
                    ShowStatusMessage(error);
                }
            }
        }

        /// <summary>
        /// Saves a project
        /// </summary>
        private void SaveProject()
        {
            // A project never saved has no file yet, so saving falls through to the save as
            // dialog.
            if (projectHandler.Project.XmlFile == null)
            {
                SaveProjectAs();
                return;
            }

            try
            {
                projectHandler.SaveProject();
                // Runs only after a successful save, which removes the asterisk from the title and
                // refreshes the file details.
                NotifyProjectSaved();
            }
            catch(Exception e)
            {
                string error = String.Format("{0} {1}", ResourceLanguageHandler.getValue(2203), e.Message);
                MessageBox.Show(error, ResourceLanguageHandler.getValue(2209), MessageBoxButton.OK, MessageBoxImage.Information);
                ShowStatusMessage(error);
            }
        }

        /// <summary>
        /// Save Project as
        /// </summary>
        private void SaveProjectAs()
        {
            // Save file dialog
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();

            // Set directory
            if (projectHandler.Project != null && projectHandler.Project.XmlFile != null)
            {
                // Opens the dialog in the folder of the current project file, if there is one.
                saveDialog.InitialDirectory = projectHandler.Project.XmlFile.Directory.FullName;
                saveDialog.RestoreDirectory = true;
            }
            
            saveDialog.Filter = "XML files (*.xml)|*.xml";
            System.Windows.Forms.DialogResult result = saveDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileInfo fil = new FileInfo(saveDialog.FileName);
                    // Creates the chosen file, or empties it if it exists, and closes the handle
                    // before the handler writes the project into it.
                    File.Create(fil.FullName).Close();
                    projectHandler.SaveProjectAs(fil);
                    NotifyProjectSaved();
                }
                catch (Exception e)
                {
                    string error = String.Format("{0} {1}", ResourceLanguageHandler.getValue(2203), e.Message);
                    MessageBox.Show(error, ResourceLanguageHandler.getValue(2209), MessageBoxButton.OK, MessageBoxImage.Information);
                    ShowStatusMessage(error);
                }
            }
        }

        /// <summary>
        /// Window closing event handler, if the project is open and unsaved, ask
        /// if it should be saved first
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With a project open, the conflict summary is shown before the save prompt.
            if (projectHandler.Project != null)
            {
                InformationAboutConflicts();
                if (!projectHandler.Project.Saved)
                {
                    if (SaveOpenedProject() == MessageBoxResult.Cancel)
                    {
                        // Cancel in the save prompt stops the window from closing, and the
                        // settings are not written.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Close additional windows
            CloseAdditionalWindows();

            // Store values to configuration file
            try
            {
                // Stores the current language and window size for the next start; a failure here
                // is ignored so that closing always goes ahead.
                Configuration.Save(ResourceLanguageHandler.getCurrentLanguage(),
                    new Size(Width, Height));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Close all additional windows
        /// </summary>
        private void CloseAdditionalWindows()
        {
            // Only the conflicts window is tracked; it is null whenever no such window is open.
            if (conflictsWindow != null)
            {
                conflictsWindow.Close();
            }
        }

        /// <summary>
        /// Display a window with amount of warnings and errors within the project
        /// </summary>
        private void InformationAboutConflicts()
        {
            if(projectHandler.Project == null)
            {
                return;
            }

            // Example: two errored properties and one warned property print counts of 2 and 1; an
            // empty result shows no dialog at all.
            InvalidProperty[] invalids = projectHandler.GetConflicts();

            if(invalids.Length > 0)
            {
                int error = invalids.Count(p => p is ErroredProperty);
                int warning = invalids.Count(p => p is WarnedProperty);

                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("{0}\n\n", ResourceLanguageHandler.getValue(2210));
                builder.AppendFormat("{0} {1}\n", ResourceLanguageHandler.getValue(2708), error);
                builder.AppendFormat("{0} {1}\n", ResourceLanguageHandler.getValue(2709), warning);

                MessageBox.Show(builder.ToString(), ResourceLanguageHandler.getValue(2700), MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Update all GUI text base on the current language
        /// </summary>
        private void LanguageChanged()
        {
            UpdateToolTips();
            // Channel and telegram headers are translated texts, so they are rebuilt for the new
            // language.
            projectHandler.ChangeChannelHeader();
            projectHandler.ChangeTelegramHeader();

            // Default if no project was loaded
            if (projectHandler.Project == null)
            {
                // With no project, the file details and title go back to their defaults in the new
                // language.
                fileInfoView.Default();
                NotifyNoProject();
            }

            UpdateLanguageForViews();
            UpdateLanguageForWindows();
        }

        /// <summary>
        /// Update all GUI text base on the current language for all views
        /// </summary>
        private void UpdateLanguageForViews()
        {
            propertiesView.Reload();
        }

        /// <summary>
        /// Update all GUI text base on the current language for all windows
        /// </summary>
        private void UpdateLanguageForWindows()
        {
            if (conflictsWindow != null)
            {
                conflictsWindow.Reload();
            }
        }

        /// <summary>
        /// Set a title to the application: Name + version, found from the assembly of this application
        /// </summary>
        private void ApplicationTitle()
        {
            // Get information from the assembly
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string productName = fileVersion.ProductName;
            string productVersion = fileVersion.ProductVersion;

            // Set the title of the application
            Title = productName + " - V" + productVersion;
        }

        /// <summary>
        /// Display a window of amount of warnings and errors within the project
        /// </summary>
        private void DisplayConflicts()
        {
            if (projectHandler.Project == null)
            {
                return;
            }
            // The conflicts are gathered afresh each time, so the window always shows the
            // project's current state.
            InvalidProperty[] invalids = projectHandler.GetConflicts();

            // Display invalids if any exists
            if (invalids.Length > 0)
            {
                // Create the conflict window if not done
                if(conflictsWindow == null)
                {
                    conflictsWindow = new Conflicts(projectHandler);
                    conflictsWindow.Closed += conflictsWindow_Closed;
                }

                conflictsWindow.Update(invalids);
                conflictsWindow.Show();
                conflictsWindow.Focus();

                return;
            }
            // No conflicts in the project, let me know :-)
            MessageBox.Show(ResourceLanguageHandler.getValue(2601), ResourceLanguageHandler.getValue(2700), MessageBoxButton.OK,
                MessageBoxImage.Information, MessageBoxResult.OK);
        }

        /// <summary>
        /// Unhooks and forgets the closed window, so the next DisplayConflicts builds a new one
        /// instead of using a disposed one.
        /// </summary>
        private void conflictsWindow_Closed(object sender, EventArgs e)
        {
            conflictsWindow.Closed -= conflictsWindow_Closed;
            conflictsWindow = null;
        }

        [Obsolete("Excluded from application since PDf-export is not yet supported")]
        private void ExportPDF()
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Filter = "PDf files (*.pdf)|*.pdf";

            System.Windows.Forms.DialogResult result = saveDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileInfo fil = new FileInfo(saveDialog.FileName);
                    File.Create(fil.FullName).Close();
                }
                catch
                {
                    MessageBox.Show("Unable to create PDF export " + saveDialog.FileName);
                    ShowStatusMessage("Unable to create PDF export " + saveDialog.FileName);
                }
            }
        }

        private void menuExportTextFile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Filter = "TXT files (*.txt)|*.txt";
            // Suggests the project title without its extension plus .txt, for example plant.xml
            // gives plant.txt.
            saveDialog.FileName = String.Format("{0}.txt", Path.GetFileNameWithoutExtension(projectHandler.Project.Title));

            System.Windows.Forms.DialogResult result = saveDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileInfo fil = new FileInfo(saveDialog.FileName);
                    // Creates or empties the target file before the report is written.
                    File.Create(fil.FullName).Close();

                    // The report is built from the project's channel node and everything below it.
                    TxtDocument doc = new TxtDocument(projectHandler.Project.Root.ChannelNode, fil);
                    doc.Create();
                }
                catch(Exception error)
                {
                    MessageBox.Show(String.Format("{0} {1}", ResourceLanguageHandler.getValue(2207), error.Message), ResourceLanguageHandler.getValue(205), MessageBoxButton.OK, MessageBoxImage.Information);
                    ShowStatusMessage(ResourceLanguageHandler.getValue(2207) + " " + saveDialog.FileName);
                }
            }
        }
    }
}
