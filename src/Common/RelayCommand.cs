/*
 * Adapts delegates to WPF's ICommand: Execute hands its parameter to the stored action, and
 * CanExecute returns true when no predicate was given. CanExecuteChanged forwards to
 * CommandManager.RequerySuggested, so bound controls re-query whenever WPF suggests it.
 */
using System;
using System.Windows.Input;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common
{
    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // Rejecting a null action here lets Execute call it without a check.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// A parameterless action is wrapped in a lambda that discards the command parameter.
        /// </summary>
        public RelayCommand(Action execute, Predicate<object> canExecute)
            : this(parameter => execute(), canExecute)
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
