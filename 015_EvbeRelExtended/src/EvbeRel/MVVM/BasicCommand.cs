/*
 * Wraps a command action and an optional can-execute predicate behind ICommand for MVVM bindings.
 * The CanExecuteChanged event is raised only when RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;

namespace EvbeRel.MVVM {
	public class BasicCommand : ICommand {
		private readonly Predicate<Object> _canExecute;
		private readonly Action<Object> _execute;

		public event EventHandler CanExecuteChanged;

		public BasicCommand(Action<object> execute) : this(execute, null) {
		}

		public BasicCommand(Action<Object> execute, Predicate<Object> canExecute) {
			_execute = execute;
			_canExecute = canExecute;
		}

		public Boolean CanExecute(Object parameter) {
			// With no predicate, the command can always run.
			return _canExecute == null || _canExecute(parameter);
		}

		public void Execute(Object parameter) {
			_execute(parameter);
		}

		public void RaiseCanExecuteChanged() {
			if (CanExecuteChanged != null)
				CanExecuteChanged(this, EventArgs.Empty);
		}
	}
}
