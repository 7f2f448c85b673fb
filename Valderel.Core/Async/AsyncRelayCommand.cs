/*
 * Wraps either a synchronous action or a Task-returning delegate as a command. CanExecute first
 * disables the command while the optional task caller reports a foreground busy task, then defers
 * to the optional predicate. Execute sends async work through ExecuteWithExceptionHandlingAsync,
 * which shows any exception through MessageService and reports success as a bool.
 * CanExecuteChanged is raised on the synchronization context captured when the type is first used,
 * and also whenever the task caller's busy flag changes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Valderel.Core.Navigation;

namespace Valderel.Core.Async
{
	/// <summary>
	/// Async Delegate Command, RelayCommand
	/// </summary>
	public class AsyncRelayCommand : IAsyncCommand
	{
		#region Properties

		private static SynchronizationContext SynchronizationContext { get; set; }

		public event EventHandler CanExecuteChanged;

		protected Func<bool> CanExecuteMethod { get; set; }

		protected Func<Task> AsyncExecuteMethod { get; set; }

		protected Action ExecuteMethod { get; set; }

		protected IAsyncTaskCaller AsyncTaskCaller { get; set; }

		#endregion

		#region Static Constructor

		static AsyncRelayCommand()
		{
			// Captured once, on whichever thread first touches the class; RaiseCanExecuteChanged
			// marshals the event back to this context.
			SynchronizationContext = SynchronizationContext.Current;
		}

		#endregion

		#region Constructor

		public AsyncRelayCommand(Func<Task> asyncExecute, Func<bool> canExecute = null)
			: this(null, asyncExecute, canExecute)
		{

		}

		public AsyncRelayCommand(IAsyncTaskCaller asyncTaskCaller, Func<Task> asyncExecute, Func<bool> canExecute = null)
		{
			AsyncTaskCaller = asyncTaskCaller;
			
			// The subscription lets bound controls re-query CanExecute when the caller's busy
			// state flips; this class never unsubscribes, so the caller keeps a reference to the
			// command.
			if (AsyncTaskCaller != null)
			{
				AsyncTaskCaller.PropertyChanged += OnAsyncTaskCallerPropertyChanged;
			}

			AsyncExecuteMethod = asyncExecute;
			CanExecuteMethod = canExecute;
		}		

		public AsyncRelayCommand(IAsyncTaskCaller asyncTaskCaller, Action execute, Func<bool> canExecute = null)
		{
			AsyncTaskCaller = asyncTaskCaller;
			
			if (AsyncTaskCaller != null)
			{
				AsyncTaskCaller.PropertyChanged += OnAsyncTaskCallerPropertyChanged;
			}

			ExecuteMethod = execute;
			CanExecuteMethod = canExecute;
		}

		#endregion

		#region Methods

		public bool CanExecute(object parameter)
		{
			// A foreground busy task disables the command whatever the predicate says; with no
			// caller and no predicate the command is always enabled.
			if (AsyncTaskCaller != null && AsyncTaskCaller.IsCurrentAsyncTaskForegroundAndBusy)
			{
				return false;
			}

			return CanExecuteMethod == null ? true : CanExecuteMethod();
		}

		public async void Execute(object parameter)
		{
			// The action constructor wins; the action runs synchronously and its exceptions do not
			// go through MessageService.
			if (ExecuteMethod != null)
			{
				ExecuteMethod();
			}
			else
			{
				await ExecuteWithExceptionHandlingAsync(null);
			}
		}

		public async Task ExecuteAsync(object parameter)
		{
			if (ExecuteMethod != null)
			{
				ExecuteMethod();
				return;
			}

			await AsyncExecuteMethod();
		}

		public async Task<bool> ExecuteWithExceptionHandlingAsync(object parameter)
		{
			Exception occuredException = null;

			try
			{
				await ExecuteAsync(parameter);
			}
			catch (Exception ex)
			{
				occuredException = ex;
			}

			// Returning false tells awaiting callers the delegate failed after the error message
			// has been shown.
			if (occuredException != null)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(occuredException, null);
				return false;
			}

			return true;
		}

		public void RaiseCanExecuteChanged()
		{
			// Posting re-enters this method on the captured context, where the comparison matches
			// and the event fires on that thread.
			if (SynchronizationContext != SynchronizationContext.Current)
			{
				SynchronizationContext.Post(o => RaiseCanExecuteChanged(), null);
			}
			else
			{
				CanExecuteChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OnAsyncTaskCallerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the busy-flag notification matters; other property changes on the caller are
			// ignored.
			if (e.PropertyName == "IsCurrentAsyncTaskForegroundAndBusy")
			{
				RaiseCanExecuteChanged();
			}
		}

		#endregion
	}
}
