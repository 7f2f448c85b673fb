/*
 * Tracks registered async tasks and exposes the earliest one still listed as the current task,
 * copying its IsForegroundAndBusy value into an observable property. Register and unregister both
 * lock the list. The current task's setter moves the PropertyChanged subscription from the old
 * task to the new one.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valderel.Core.Async
{
	public class GenericAsyncTaskCaller : ObservableObject, IAsyncTaskCaller
	{
		private List<IAsyncTask> CurrentAsyncTasks { get; } = new List<IAsyncTask>();

		private IAsyncTask _currentAsyncTask;

		public IAsyncTask CurrentAsyncTask
		{
			get
			{
				return _currentAsyncTask;
			}

			private set
			{
				var oldValue = _currentAsyncTask;

				// Set returns false for an unchanged value, so assigning the same task again does
				// not subscribe twice.
				if (Set(ref _currentAsyncTask, value))
				{
					if (oldValue != null)
					{
						oldValue.PropertyChanged -= OnCurrentAsyncTaskPropertyChanged;
					}

					if (_currentAsyncTask != null)
					{
						_currentAsyncTask.PropertyChanged += OnCurrentAsyncTaskPropertyChanged;
					}

					IsCurrentAsyncTaskForegroundAndBusy = _currentAsyncTask?.IsForegroundAndBusy ?? false;
				}
			}
		}

		private bool _isCurrentAsyncTaskForegroundAndBusy;

		public bool IsCurrentAsyncTaskForegroundAndBusy
		{
			get
			{
				return _isCurrentAsyncTaskForegroundAndBusy;
			}

			private set
			{
				Set(ref _isCurrentAsyncTaskForegroundAndBusy, value);
			}
		}

		public void RegisterAsyncTask(IAsyncTask task)
		{
			lock (CurrentAsyncTasks)
			{
				CurrentAsyncTasks.Add(task);

				// A count of one means the list was empty, so later tasks wait until earlier ones
				// are removed.
				if (CurrentAsyncTasks.Count == 1)
				{
					CurrentAsyncTask = task;
				}
			}
		}

		public void UnregisterAsyncTask(IAsyncTask task)
		{
			lock (CurrentAsyncTasks)
			{
				// Remove drops only the first matching entry, so a task registered twice stays
				// listed.
				CurrentAsyncTasks.Remove(task);

				if (CurrentAsyncTasks.Count == 0)
				{
					CurrentAsyncTask = null;
				}
				else
				{
					CurrentAsyncTask = CurrentAsyncTasks[0];
				}
			}
		}

		private void OnCurrentAsyncTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Seulement si c'est un avant-plan
			if (e.PropertyName == nameof(IAsyncTask.IsForegroundAndBusy))
			{
				IsCurrentAsyncTaskForegroundAndBusy = _currentAsyncTask.IsForegroundAndBusy;
			}
		}
	}
}
