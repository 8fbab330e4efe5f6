/*
 * Shows a blocking WPF warning message box with only an OK button, returning true when its result
 * is OK.
 */
using System.Windows;

namespace RenmeVan
{
    public static class WindowsWarningPopup
    {
        public static bool ShowWarning(string message)
        {
            return MessageBox.Show(message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }
    }
}
