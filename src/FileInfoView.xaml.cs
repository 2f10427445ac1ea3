/*
 * Shows a file's name, creation time and last-write time from a FileInfo passed to Update. Reset
 * blanks the three labels, and Default puts a localized text into the name label only.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for FileInfoView.xaml
    /// </summary>
    public partial class FileInfoView : UserControl, IGUIView
    {
        public FileInfoView()
        {           
            InitializeComponent();
        }
        public void Init()
        {
        }
        public void Reset()
        {
            lblName.Content = "";
            lblCreated.Content = "";
            lblModified.Content = "";
        }
        public void Update(object obj = null)
        {
            // Anything other than a FileInfo, including null, leaves the labels as they are.
            if (obj is FileInfo)
            {
                FileInfo file = obj as FileInfo;
                lblName.Content = file.Name;
                lblCreated.Content = file.CreationTime.ToLocalTime().ToString();
                lblModified.Content = file.LastWriteTime.ToLocalTime().ToString();
            }
        }
        public void Reload()
        {
        }
        public void Default()
        {
            // The two date labels keep whatever they held before.
            lblName.Content = ResourceLanguageHandler.getValue(17);
        }

        public void Unselect()
        {
        }
    }
}
