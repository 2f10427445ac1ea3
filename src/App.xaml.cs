using System.Windows;
using Piigab.Wpf.Localization;
using System.Windows.Controls;


namespace Modbus2MBusConfig
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
