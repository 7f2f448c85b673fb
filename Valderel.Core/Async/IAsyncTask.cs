using System.ComponentModel;

namespace Valderel.Core.Async
{
	/// <summary>
	/// Implémente une tâche asynchrone.
	/// </summary>
	public interface IAsyncTask : INotifyPropertyChanged
	{
		/// <summary>
		/// Tâche en cours ?
		/// </summary>
		bool IsBusy { get; }

		/// <summary>
		/// Tâche est une tâche de l'avant-plan ?
		/// </summary>
		bool IsForeground { get; }

		/// <summary>
		/// Tâche en cours sur l'avant plan ?
		/// </summary>
		bool IsForegroundAndBusy { get; }

		/// <summary>
		/// Tâche indéterminée (ne pouvant pas calculer la progression) ?
		/// </summary>
		bool IsIndeterminate { get; }

		/// <summary>
		/// Description.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Valeur de progression de la tâche asynchrone.
		/// </summary>
		double ProgressValue { get; }
	}
}
