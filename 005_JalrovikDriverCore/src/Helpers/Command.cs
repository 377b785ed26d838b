/*
 * Wraps a view model action as an ICommand: Execute asks CanExecute first, so the action runs only
 * when the predicate allows it, and a null predicate means the command is always enabled.
 */
using System;
using System.Windows.Input;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Command of the view models: runs the given action when it can execute.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> _Execute;
        private readonly Func<object, bool> _CanExecute;

        public event EventHandler CanExecuteChanged;

        public Command(Action<object> execute, Func<object, bool> canExecute)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return (_CanExecute == null) || _CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _Execute(parameter);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            // Copying the handler to a local first means a subscriber removed after the null check
            // cannot make the call fail.
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
