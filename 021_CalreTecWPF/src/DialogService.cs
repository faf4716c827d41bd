/*
 * Shows messages through the standard message box with an empty caption. Every overload ends in
 * the three-argument ShowMessage, and ShowError adds the Hand icon. The file dialogs return the
 * chosen path, or null when ShowDialog gives false or no result, since GetValueOrDefault turns
 * both into false.
 */
using System;
using System.Windows;

namespace CalreTec.WPF
{
    /// <summary>
    /// Plain <see cref="IDialogService"/> on the standard message box and file dialogs, for use
    /// until the application hands over its own.
    /// </summary>
    public class DialogService : IDialogService
    {
        public void ShowError(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        public void ShowError(Exception error)
        {
            // Only the exception's Message is shown, without the inner exceptions or the stack
            // trace. A null exception throws here.
            ShowError(error.Message);
        }

        public void ShowMessage(string message)
        {
            ShowMessage(message, MessageBoxButton.OK);
        }

        public MessageBoxResult ShowMessage(string message, MessageBoxButton button)
        {
            return ShowMessage(message, button, MessageBoxImage.None);
        }

        public MessageBoxResult ShowMessage(string message, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, "", button, image);
        }

        public string OpenFileDialog(string filter)
        {
            // An empty initial directory leaves the starting folder to the dialog itself.
            return OpenFileDialog(filter, "");
        }

        public string OpenFileDialog(string filter, string initialDirecotry)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = filter, InitialDirectory = initialDirecotry };
            return dialog.ShowDialog().GetValueOrDefault() ? dialog.FileName : null;
        }

        public string SaveFileDialog(string filter, string initialDirecotry, string defaultExtension)
        {
            // The default extension is added by the dialog when the typed name has none.
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = filter, InitialDirectory = initialDirecotry, DefaultExt = defaultExtension };
            return dialog.ShowDialog().GetValueOrDefault() ? dialog.FileName : null;
        }
    }
}
