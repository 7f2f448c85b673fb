using System.Threading.Tasks;
using System.Windows.Input;

namespace Valderel.Core.Async
{
	/// <summary>
	/// Définit une commande implémentant <see cref="ICommand"/> et pouvant aussi s'exécuter asynchronement.
	/// </summary>
	public interface IAsyncCommand : ICommand
	{
		/// <summary>
		/// Exécute cette commande de manière asynchrone.
		/// </summary>
		/// <param name="parameter">Paramètre.</param>
		Task ExecuteAsync(object parameter);

		/// <summary>
		/// Exécute cette commande de manière asynchrone, en gérant les exceptions. Retourne True si elle s'est exécutée sans problème,
		/// ou False en cas d'exception.
		/// </summary>
		/// <param name="parameter">Paramètre.</param>
		Task<bool> ExecuteWithExceptionHandlingAsync(object parameter);

		/// <summary>
		/// Appelle manuellement elle-même la méthode <see cref="ICommand.CanExecute(object)"/>.
		/// </summary>
		void RaiseCanExecuteChanged();
	}
}
