using System;
using System.Windows.Input;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// An ICommand without parameter: it runs a delegate, and its enabled state is asked again
    /// each time CommandManager.RequerySuggested fires, like RelayCommand1Parameter. A missing
    /// canExecute means the command is always enabled.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            execute();
        }
        public bool CanExecute(object parameter)
        {
            return canExecute == null ? true : canExecute();
        }
    }
}
