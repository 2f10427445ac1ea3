using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;


namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        #region Constructor
        /// <summary>
        /// The About window constructor
        /// </summary>
        public About()
        {
            InitializeComponent();

            DisplayVersion();
        }

        /// <summary>
        /// Displays the application version
        /// </summary>
        private void DisplayVersion()
        {
            // ProductVersion is read from the version resource of the executing assembly's file,
            // so the text follows the built file: "1.2.0" is shown as "V1.2.0".
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.txtVersion.Text = String.Format("V{0}", fileVersionInfo.ProductVersion);
            this.lblWebPage.Content = String.Format("{0}: www.vendor.example", "Webpage");
            // The year comes from the clock at the moment the window opens.
            this.lblCopyright.Content = String.Format("{0}: © Vendor {1}", "Copyright", DateTime.Now.Year);
        }
        #endregion

        #region Events
        private void lblWebPage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A plain string given to Process.Start is handed to the Windows shell, which opens it
            // with the program registered for it.
            System.Diagnostics.Process.Start("www.vendor.example");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
