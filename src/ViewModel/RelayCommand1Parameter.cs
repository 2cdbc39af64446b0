/*
 * Wraps a one-argument delegate as a WPF command, with an optional predicate that decides whether
 * the command can run.
 */
using System;
using System.Windows.Input;

namespace WeldaTix.ViewModel
{
    public class RelayCommand1Parameter : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public RelayCommand1Parameter(Action<object> execute)
            : this(execute, null)
        {

        }

        public RelayCommand1Parameter(Action<object> execute, Func<object, bool> canExecute)
        {
            // A null action is rejected here because Execute calls the action without checking it.
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Without a predicate, CanExecute is always true, so handlers are never attached
                // to CommandManager.RequerySuggested.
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
            execute(parameter);
        }
        public bool CanExecute(object parameter)
        {
            return canExecute == null ? true : canExecute(parameter);
        }
    }
}
