using System;
using System.Windows.Input;

namespace ZenleRix.Utils
{
    /// <summary>
    /// A command that hands its parameter to Function; it can always execute.
    /// </summary>
    public class ParamICommand : ICommand
    {
        public Func<object, bool> Function { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (Function != null)
            {
                Function(parameter);
            }
        }
    }
}
