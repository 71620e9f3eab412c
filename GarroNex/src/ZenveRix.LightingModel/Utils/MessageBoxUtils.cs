/*
 * Shows a WinForms message box captioned with Constants.ApplicationName and returns the clicked
 * button; one overload also picks the buttons.
 */
using System.Windows.Forms;

namespace ZenveRix.Utils
{
    internal class MessageBoxUtils
    {
        public static DialogResult ShowMessageBox(string text)
        {
            return MessageBox.Show(text, Constants.ApplicationName);
        }

        public static DialogResult ShowMessageBox(string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, Constants.ApplicationName, buttons);
        }

    }
}
