/*
 * Generic counterpart that casts the command parameter to T and passes it to both the predicate
 * and the Task-returning delegate. With no task caller, only the predicate decides CanExecute.
 * ExecuteWithExceptionHandlingAsync shows failures through MessageService, and
 * RaiseCanExecuteChanged posts to the context captured when this closed generic type is
 * initialized.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Valderel.Core.Navigation;

namespace Valderel.Core.Async
{
	/// <summary>
	/// Async Generic Delegate Command, RelayCommand
	/// </summary>
	public class AsyncRelayCommand<T> : IAsyncCommand
	{
		#region Properties

		private static SynchronizationContext SynchronizationContext { get; set; }

		public event EventHandler CanExecuteChanged;

		protected Func<T, bool> CanExecuteMethod { get; set; }

		protected Func<T, Task> AsyncExecuteMethod { get; set; }

		#endregion

		#region Static Constructor

		static AsyncRelayCommand()
		{
			// Static members are per closed generic type, so each T captures the context current
			// when that type is first used.
			SynchronizationContext = SynchronizationContext.Current;
		}

		#endregion

		#region Constructor

		public AsyncRelayCommand(Func<T, Task> asyncExecute, Func<T, bool> canExecute = null)
		{
			AsyncExecuteMethod = asyncExecute;
			CanExecuteMethod = canExecute;
		}

		#endregion

		#region Methods

		public bool CanExecute(object parameter)
		{
			// The cast throws if the parameter is not a T, and a null parameter fails it when T is
			// a non-nullable value type.
			return CanExecuteMethod == null ? true : CanExecuteMethod((T)parameter);
		}

		public async void Execute(object parameter)
		{
			// Unlike ExecuteWithExceptionHandlingAsync, this path does not catch exceptions from
			// the delegate.
			await ExecuteAsync((T)parameter);
		}

		public async Task ExecuteAsync(object parameter)
		{
			await AsyncExecuteMethod((T)parameter);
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

			if (occuredException != null)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(occuredException, null);
				return false;
			}

			return true;
		}

		public void RaiseCanExecuteChanged()
		{
			if (SynchronizationContext != SynchronizationContext.Current)
			{
				// Re-enters on the captured context so handlers run on that thread.
				SynchronizationContext.Post(o => RaiseCanExecuteChanged(), null);
			}
			else
			{
				CanExecuteChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
