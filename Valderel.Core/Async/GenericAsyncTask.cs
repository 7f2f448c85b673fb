using System.ComponentModel;

namespace Valderel.Core.Async
{
	public enum GenericAsyncTaskType
	{
		Task, Loading
	}

	/// <summary>
	/// Implémente une tâche asynchrone générique d'un type donné.
	/// </summary>
	public class GenericAsyncTask : IAsyncTask, INotifyPropertyChanged
	{
		/// <summary>
		/// Always true: an instance exists only while its work runs, so it is busy for its whole
		/// lifetime.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Détermine si cette tâche est une forme de foreground
		/// </summary>
		public bool IsForeground { get; private set; }

		/// <summary>
		/// Tâche en cours sur le foreground ?
		/// </summary>
		public bool IsForegroundAndBusy
		{
			get
			{
				return IsForeground && IsBusy;
			}
		}
		public bool IsIndeterminate
		{
			get
			{
				// No progress can be computed, so the task is always indeterminate and
				// ProgressValue stays at -1.
				return true;
			}
		}

		/// <summary>
		/// Description de cette tâche.
		/// </summary>
		public string Description { get; private set; }

		public double ProgressValue
		{
			get
			{
				return -1.0;
			}
		}

		public GenericAsyncTask(GenericAsyncTaskType type = GenericAsyncTaskType.Task, bool isForeground = false)
		{
			IsForeground = isForeground;

			// Any type added to GenericAsyncTaskType needs its own case here, otherwise
			// construction throws.
			switch (type)
			{
				case GenericAsyncTaskType.Task:
					Description = Properties.Resources.TraitementEnCours;
					break;
				case GenericAsyncTaskType.Loading:
					Description = Properties.Resources.ChargementEnCours;
					break;

				default:
					throw new System.NotImplementedException();
			}
		}

		/// <summary>
		/// Values never change, so subscriptions are ignored and no event is ever raised.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { }
			remove { }
		}
	}
}
