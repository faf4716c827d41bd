using System;
using System.Windows;

namespace CalreTec.WPF
{
    /// <summary>
    /// Messages and file dialogs shown to the user on behalf of view models.
    /// </summary>
    public interface IDialogService
    {
        void ShowError(string message);

        void ShowError(Exception error);

        void ShowMessage(string message);

        MessageBoxResult ShowMessage(string message, MessageBoxButton button);

        MessageBoxResult ShowMessage(string message, MessageBoxButton button, MessageBoxImage image);

        /// <summary>Returns the chosen file, or null when cancelled.</summary>
        string OpenFileDialog(string filter);

        string OpenFileDialog(string filter, string initialDirecotry);

        /// <summary>Returns the chosen file, or null when cancelled.</summary>
        string SaveFileDialog(string filter, string initialDirecotry, string defaultExtension);
    }
}
