// Stand-in for WPF's System.Windows.MessageBox, which Mono lacks: only the members Q2E calls.
// It shows the same text, caption, button and icon in a modal Windows Forms message box.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = Forms.MessageBoxButtons.OK
    }

    public enum MessageBoxImage
    {
        Hand = Forms.MessageBoxIcon.Hand
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Forms.MessageBox.Show(messageBoxText);
        }

        public static void Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Forms.MessageBox.Show(messageBoxText, caption, (Forms.MessageBoxButtons)button, (Forms.MessageBoxIcon)icon);
        }
    }
}
