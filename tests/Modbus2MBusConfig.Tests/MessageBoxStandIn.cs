/*
 * Test stand-in for WPF's MessageBox, which Mono does not have. WpfStandIns hands this assembly to
 * the runtime in place of PresentationFramework, so that Configuration and ProjectHandler, which
 * show message boxes, run here. The box keeps the text and caption it was shown with; it answers
 * at once with its default result, or, where the call names none, with the answer a test has set.
 * MessageBoxResult keeps WPF's values, which the program's compiled comparisons hold.
 */
namespace System.Windows
{
    public enum MessageBoxButton { }

    public enum MessageBoxImage { }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static string Text { get; set; }

        public static string Caption { get; set; }

        public static MessageBoxResult Answer { get; set; }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            Show(text, caption, button, icon);
            return defaultResult;
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Text = text;
            Caption = caption;
            return Answer;
        }
    }
}
