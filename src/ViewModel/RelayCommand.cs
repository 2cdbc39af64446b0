using System;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// An ICommand without parameter: the parameter of RelayCommand1Parameter is ignored, and the
    /// enabled state is asked again each time CommandManager.RequerySuggested fires. A missing
    /// canExecute means the command is always enabled.
    /// </summary>
    public class RelayCommand : RelayCommand1Parameter
    {
        public RelayCommand(Action execute, Func<bool> canExecute)
            : base(parameter => execute(), canExecute == null ? null : new Func<object, bool>(parameter => canExecute()))
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
        }
    }
}
