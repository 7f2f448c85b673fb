using System.ComponentModel;

namespace Valderel.Core.Async
{
	/// <summary>
	/// Classe permettant de recevoir les tâches asynchrones en cours d'exécution, et notifiant
	/// les clients lors de leur changement.
	/// </summary>
	public interface IAsyncTaskCaller : INotifyPropertyChanged
	{
		/// <summary>
		/// Tâche courante la plus importante.
		/// </summary>
		IAsyncTask CurrentAsyncTask { get; }

		/// <summary>
		/// La tâche courante la plus importante est une tâche de l'avant-plan ?
		/// </summary>
		bool IsCurrentAsyncTaskForegroundAndBusy { get; }

		/// <summary>
		/// Enregistre une tâche asynchrone.
		/// </summary>
		void RegisterAsyncTask(IAsyncTask task);

		/// <summary>
		/// Désenregistre une tâche asynchrone.
		/// </summary>
		void UnregisterAsyncTask(IAsyncTask task);
	}
}
