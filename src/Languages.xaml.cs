/*
 * Lets the user choose the interface language from a list of radio buttons. There is one button
 * for each entry in ResourceLanguageHandler.AvailableLanguages, and the current language starts
 * checked. OK, or a double-click on the list, sets CultureManager.CurrentLanguageName to the
 * checked button's text and closes the window. Cancel closes the window without changing the
 * language.
 */
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
    public partial class Languages : Window
    {
        public Languages()
        {
            this.InitializeComponent();
            this.ShowLanguages();
        }

        // Methods

        private void ShowLanguages()
        {
            foreach (string lang in ResourceLanguageHandler.AvailableLanguages)
            {
                RadioButton rb = new RadioButton();
                rb.Content = lang;
                // Plain string equality, so a name that differs only in case is not checked.
                rb.IsChecked = lang == ResourceLanguageHandler.getCurrentLanguage();
                this.lstLanguages.Items.Add(rb);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // If no button is checked, the window stays open and the language is unchanged.
            foreach (RadioButton rb in this.lstLanguages.Items)
            {
                if (rb.IsChecked.Value)
                {
                    CultureManager.CurrentLanguageName = rb.Content.ToString();
                    this.Close();
                }
            }
        }

        private void lstLanguages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.btnOK_Click(sender, e);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
