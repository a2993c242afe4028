/*
 * Wraps a parameterless Action as an ICommand for bindings. Execute ignores its parameter and does
 * nothing while ExecuteCommand is null.
 */
using System;
using System.Windows.Input;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Command that runs ExecuteCommand; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action ExecuteCommand { get; set; }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are held by WPF's static CommandManager.RequerySuggested, not by this
            // object.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (ExecuteCommand != null)
            {
                ExecuteCommand();
            }
        }
    }
}
