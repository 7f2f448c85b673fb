using System.ComponentModel;
using Valderel.Core.Async;

namespace Demat.Business.Async
{
	/// <summary>
	/// Tâche asynchrone générique dont la description est donnée par l'appelant.
	/// </summary>
	public class DematGenericAsyncTask : IAsyncTask
	{
		/// <summary>
		/// Toujours vrai : la tâche n'existe que le temps de son traitement.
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

		public DematGenericAsyncTask(string description, bool isForeground = false)
		{
			Description = description;
			IsForeground = isForeground;
		}

		/// <summary>
		/// Les valeurs ne changent pas : aucun événement n'est levé.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { }
			remove { }
		}
	}
}
