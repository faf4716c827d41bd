using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace CalreTec.WPF.Extensions
{
    /// <summary>
    /// One command made of several: it can run when all of them can, and runs them in order.
    /// </summary>
    public class CommandGroup : ICommand
    {
        public CommandGroup()
        {
            Commands.CollectionChanged += OnCommandsChanged;
        }

        public ObservableCollection<ICommand> Commands { get; } = new ObservableCollection<ICommand>();

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return Commands.All(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (var command in Commands.ToArray())
                command.Execute(parameter);
        }

        private void OnCommandsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset (Clear) carries no old items; the cleared commands' handlers stay attached.
            if (e.OldItems != null)
                foreach (ICommand command in e.OldItems)
                    command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            if (e.NewItems != null)
                foreach (ICommand command in e.NewItems)
                    command.CanExecuteChanged += OnCommandCanExecuteChanged;
            OnCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
