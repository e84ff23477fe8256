namespace PELRIMEX.Common.Interface.General.Command
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    /// <remarks>
    /// A command whose sole purpose is to relay its functionality to other objects by invoking delegates. The
    /// default return value for the CanExecute method is 'true'. This class allows you to accept command
    /// parameters in the Execute and CanExecute callback methods.</remarks>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute = null;
        private readonly Predicate<T> _canExecute = null;

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand{T}"/> that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic (required).</param>		
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand{T}"/>.
        /// </summary>
        /// <param name="execute">The execution logic (required).</param>
        /// <param name="canExecute">The execution status logic (optional).</param>	
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // Execute calls this delegate with no null check, so it is rejected here instead.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A null parameter with a value-type T throws here, as does a parameter that is not a
            // T; the predicate is never reached in those cases.
            return _canExecute == null || _canExecute((T)parameter);
        }

        /// <summary>
        /// CanExecute event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Without a predicate CanExecute is always true, so handlers are not attached to
                // the global requery event. RequerySuggested holds handlers weakly, so a
                // subscriber must keep its own reference alive.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // Same cast rule as CanExecute: a wrong-typed parameter throws before the delegate
            // runs.
            _execute((T)parameter);
        }
    }

    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other objects by invoking delegates. The
    /// default return value for the CanExecute method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/> that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic (required).</param>				
        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">Execution logic (required).</param>
        /// <param name="canExecute">Execution status logic (optional).</param>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// CanExecute event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers are attached only when a predicate exists; otherwise CanExecute is
                // constant and never needs requerying.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// The parameter is ignored; only the parameterless delegate runs.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute();
        }
    }

}
