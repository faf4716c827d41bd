using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalreTec.WPF.Extensions
{
    /// <summary>
    /// Pushes the text of the focused text box to its binding source, so a command run from a key
    /// or button sees what was just typed.
    /// </summary>
    public class FlushFocusedTextBoxBindingCommand : ICommand
    {
        public static FlushFocusedTextBoxBindingCommand Instance { get; } = new FlushFocusedTextBoxBindingCommand();

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
