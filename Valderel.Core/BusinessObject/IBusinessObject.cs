using System;
using System.ComponentModel;

namespace Valderel.Core.BusinessObject
{
	/// <summary>
	/// Défintion d'un objet métier
	/// </summary>
	public interface IBusinessObject : INotifyPropertyChanged
    {
		/// <summary>
		/// Clé primaire, -1 en cas de problême (pas encore sérialisé par exemple)
		/// </summary>
		int ID { get; set; }

		/// <summary>
		/// Identifiant unique interne, ne devrait jamais être null.
		/// </summary>
		Guid GUID { get; set; }

		/// <summary>
		/// Date de dernière mise à jour
		/// </summary>
		DateTime LastUpdateDate { get; set; }

		/// <summary>
		/// Appelé lorsqu'un objet est totalement chargé.
		/// </summary>
		void OnLoaded();
    }
}
