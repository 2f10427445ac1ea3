/*
 * Test stand-in for WPF's MessageBox, which Mono does not have. SettingsTests hands this assembly
 * to the runtime in place of PresentationFramework, so that Configuration, whose constructor can
 * show a message box, runs here. The box answers at once with its default result.
 */
namespace System.Windows
{
    public enum MessageBoxButton { }

    public enum MessageBoxImage { }

    public enum MessageBoxResult { }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return defaultResult;
        }
    }
}
