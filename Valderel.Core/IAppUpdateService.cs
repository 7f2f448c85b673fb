using Valderel.Core.Async;
using System;
using System.Threading.Tasks;

namespace Valderel.Core
{
    /// <summary>
    /// Update check contract; the device and version values let the server decide which version
    /// this device may receive.
    /// </summary>
    public interface IAppUpdateService
    {
		/// <summary>
		/// Nom de l'application.
		/// </summary>
		string ApplicationName { get; }

		/// <summary>
		/// Identifiant de cet appareil.
		/// </summary>
		string DeviceIdentifier { get; }

		/// <summary>
		/// Marque et model de l'appareil.
		/// </summary>
		String DeviceDescription { get; }

		/// <summary>
		/// Version actuelle.
		/// </summary>
		Version CurrentVersion { get; }

		/// <summary>
		/// Version maximal accepté par l'update centrale en prenant en compte le pourcentage de deploiement.
		/// </summary>
		Version MaxVersion { get; set; }

		/// <summary>
		/// Précise si une version pre-release peut être utilisée.
		/// </summary>
		Boolean IncludePrerelease { get; set; }

		/// <summary>
		/// Demande à notre serveur si une mise à jour est disponible, puis affiche la popup de mise à jour.
		/// </summary>
		Task CheckForUpdateAsync(IAsyncTaskCaller caller);

		/// <summary>
		/// Demande à notre serveur si une mise à jour est disponible, puis retourne le numero de version disponible (null si non).
		/// </summary>
		/// <returns></returns>
		Task<Version> GetLastAvailableVersionAsync();
	}
}
