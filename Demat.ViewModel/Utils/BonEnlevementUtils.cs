using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using Demat.Business.WebService.Object;
using CleBon = Demat.Business.WebService.Service.Implementation.CleBon;
using static Demat.Business.WebService.WebServices;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
	/// <summary>
	/// Utilitaire de gestion des bons d'enlèvement
	/// </summary>
	public static class BonEnlevementUtils
	{
		#region Methods

		/// <summary>
		/// Obtentir le dernier bon d'enlevement concernant un site
		/// </summary>
		/// <param name="idBdPorcSite">Identifiant du site</param>
		/// <param name="remoteEtatBonEnlevement">Etat distant des bons d'enlèvement demandé</param>
		/// <returns>Dernier bon d'enlèvement, null sinon</returns>
		public static async Task<IBonEnlevement> ObtenirBonEnlevementAsync(string idBdPorcSite, RemoteEtatBonEnlevement remoteEtatBonEnlevement)
		{
			// Récupération des informations d'authentification
			string identifiant = BusinessServices.SettingsService.Identifiant;
			// The password is stored encrypted in settings and decrypted here only to authenticate
			// the web-service calls.
			string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

			IBonEnlevement bonEnlevement = null;

			// Récupération de la dernière date de création des bons d'enlèvement du site
			IList<DateTime> datesCreation = await BonEnlevementWebService.FindDatesCreationBySiteAndEtatAsync(
				identifiant, motDePasse, idBdPorcSite, remoteEtatBonEnlevement);

			// A null list from the server and an empty list both lead to a null result.
			if (datesCreation != null)
			{
				foreach (DateTime dateCreation in datesCreation)
				{
					// Recherche du bon d'enlèvement en base de données PDA
					IBonEnlevement bonEnlevementLocal = await BusinessServices.BonEnlevementService.FindBySiteAndDateCreationAsync(idBdPorcSite, dateCreation);

					// Si le bon a été chargé dans le camion et n'est pas à rejouer, il est conservé
					if ((bonEnlevementLocal != null) && (bonEnlevementLocal.IDEtapeChargement.HasValue) && (bonEnlevementLocal.Etat != EtatBonEnlevement.RejouerChargement))
					{
						// Le bon d'enlèvement a été trouvé : on arrête la boucle
						bonEnlevement = bonEnlevementLocal;
						// A voucher already loaded into the truck and not flagged for replay wins
						// over the server copy and is returned without any call to the server.
						break;
					}

					// Recherche du bon d'enlèvement sur le serveur
					bonEnlevement = await BonEnlevementWebService.GetBySiteAndDateCreationAsync(
						identifiant, motDePasse, idBdPorcSite, dateCreation);

					// The local copy is deleted even when the server returned null for this date,
					// so the method can return null after removing a voucher that existed locally.
					if (bonEnlevementLocal != null)
					{
						// Suppression en base de données du bon d'enlèvement local
						await BusinessServices.BonEnlevementService.DeleteByIDAsync(bonEnlevementLocal.ID);
					}

					// Only the most recent creation date is examined: once it is neither a kept
					// loaded voucher nor found locally, the server copy is returned and older
					// dates are never tried.
					break;
				}
			}

			return bonEnlevement;
		}

		/// <summary>
		/// Obtentir le dernier bon d'enlevement d'une étape
		/// </summary>
		/// <param name="idTournee">
		/// Identifiant d'la tournée
		/// </param>
		/// <param name="idEtape">
		/// Identifiant d'la étape
		/// </param>
		/// <param name="dateHeureEtape">Date et heure de l'étape</param>
		/// <param name="idBdPorcSite">
		/// Identifiant du site
		/// </param>
		/// <param name="nomImmatriculationSite">Nom du site</param>
		/// <returns>
		/// Dernier bon d'enlèvement, null sinon
		/// </returns>
		public static async Task<IBonEnlevement> ObtenirBonEnlevementAsync(int idTournee, int idEtape, DateTime dateHeureEtape, string idBdPorcSite, string nomImmatriculationSite)
		{
			// Récupération des informations d'authentification
			string identifiant = BusinessServices.SettingsService.Identifiant;
			// The same credentials as the other lookups; the chauffeur identifier is also used for
			// the local fallback search.
			string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

			IBonEnlevement bonEnlevement = null;

			// Recherche du bon d'enlèvement sur le serveur depuis les date et heure de l'étape
			bonEnlevement = await BonEnlevementWebService.GetBySiteAndDateCreationAsync(identifiant, motDePasse, idBdPorcSite, dateHeureEtape);

			if (bonEnlevement == null)
			{
				// On recherche s'il existe d'autres étapes sur la tournée
				var etapes = await BusinessServices.EtapeService.FindByTourneeTypeAndSiteAsync(idTournee, idBdPorcSite, nomImmatriculationSite, TypeEtape.Chargement);

				// The local fallback applies only when the tour has no other loading stop at this
				// site, meaning either no stop at all or just the current one; otherwise a voucher
				// that belongs to another stop could be reused.
				if ((etapes.Count == 0) || ((etapes.Count == 1) && (etapes[0].ID == idEtape)))
				{
					// On recherche en base de données un bon d'enlèvement qui pourrait ne pas avoir été supprimé
					bonEnlevement = await BusinessServices.BonEnlevementService.FindBonEnlevementAnnonceByChauffeurAndSiteAsync(identifiant, idBdPorcSite);
				}
			}

			// Identifiers are cleared so the voucher and its children are stored as new rows for
			// this stop instead of overwriting the source records; every child collection must be
			// reset, or its rows would keep their old links.
			if (bonEnlevement != null)
			{
				// On supprime les ids
				bonEnlevement.ID = 0;
				// GUID is cleared together with ID, because a record whose ID is 0 but whose GUID
				// is kept would still match the original.
				bonEnlevement.GUID = Guid.Empty;

				if (bonEnlevement.Lots != null)
				{
					// On réinitialise les ids enfants
					foreach (var lot in bonEnlevement.Lots)
					{
						lot.ID = 0;
						lot.GUID = Guid.Empty;
					}
				}

				if (bonEnlevement.ReponsesQuestionsICA != null)
				{
					// On réinitialise les ids enfants
					foreach (var reponse in bonEnlevement.ReponsesQuestionsICA)
					{
						reponse.ID = 0;
						reponse.GUID = Guid.Empty;
					}
				}

				if (bonEnlevement.DemarchesQualite != null)
				{
					// On réinitialise les ids enfants
					foreach (var demarcheQualite in bonEnlevement.DemarchesQualite)
					{
						demarcheQualite.ID = 0;
						demarcheQualite.GUID = Guid.Empty;
					}
				}

				if (bonEnlevement.Contremarques != null)
				{
					// On réinitialise les ids enfants
					foreach (var contremarque in bonEnlevement.Contremarques)
					{
						contremarque.ID = 0;
						contremarque.GUID = Guid.Empty;
					}
				}
			}

			return bonEnlevement;
		}

		/// <summary>
		/// Obtentir les bons d'enlevement concernant un site
		/// </summary>
		/// <param name="idBdPorcSite">Identifiant du site</param>
		/// <param name="remoteEtatBonEnlevement">Etat distant des bons d'enlèvement demandé</param>
		/// <param name="codePaysSite">Code pays du site</param>
		/// <returns>Liste des bons d'enlèvement</returns>
		public static async Task<IList<IBonEnlevement>> ObtenirBonsEnlevementAsync(string idBdPorcSite, RemoteEtatBonEnlevement remoteEtatBonEnlevement, string codePaysSite = null)
		{
			List<IBonEnlevement> bonsEnlevement = new List<IBonEnlevement>();

			// Récupération des informations d'authentification
			string identifiant = BusinessServices.SettingsService.Identifiant;
			string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

			// Récupération des dates de création des bons d'enlèvement du site
			IList<DateTime> datesCreation = await BonEnlevementWebService.FindDatesCreationBySiteAndEtatAsync(
				identifiant, motDePasse, idBdPorcSite, remoteEtatBonEnlevement, codePaysSite);

			// When the server returns no dates the result is an empty list, never null.
			if (datesCreation != null)
			{
				IBonEnlevement localBon;

				// Récupération de tous les bons d'enlèvement par date
				foreach (DateTime dateCreation in datesCreation)
				{
					// Initialisation
					localBon = null;

					// Recherche du bon d'enlèvement en base de données PDA
					IBonEnlevement bonEnlevement = await BusinessServices.BonEnlevementService.FindBySiteAndDateCreationAsync(idBdPorcSite, dateCreation);

					// Si le bon est introuvable, nous devons le télécharger
					if (bonEnlevement == null)
					{
						// Recherche du bon d'enlèvement sur le serveur
						localBon = await BonEnlevementWebService.GetBySiteAndDateCreationAsync(
							identifiant, motDePasse, idBdPorcSite, dateCreation, codePaysSite: codePaysSite);

						if (localBon != null)
						{
							// Sauvegarde en base de données du bon d'enlèvement trouvé
							await BusinessServices.BonEnlevementService.SaveWithChildDataAsync(
								new List<IBonEnlevement> { localBon });
						}
					}
					else
					{
						// Le bon a été trouvé en local
						localBon = bonEnlevement;
					}

					// A null entry is added when the server returns nothing for a date, so the
					// list always has one item per creation date and callers must allow for nulls.
					bonsEnlevement.Add(localBon);
					// Reset again at the end of each pass; the assignment at the top of the loop
					// already covers the next iteration.
					localBon = null;
				}
			}

			return bonsEnlevement;
		}

		/// <summary>
		/// Obtentir les bons d'enlevement concernant un centre de rassemblement
		/// </summary>
		/// <param name="identifiantCentreRassemblement">Identifiant du centre de rassemblement</param>
		/// <param name="remoteEtatBonEnlevement">Etat distant des bons d'enlèvement demandé</param>
		/// <returns>Liste des bons d'enlèvement</returns>
		public static async Task<IList<IBonEnlevement>> ObtenirBonsEnlevementParCentreRassemblementAsync(string identifiantCentreRassemblement, RemoteEtatBonEnlevement remoteEtatBonEnlevement)
		{
			List<IBonEnlevement> bonsEnlevement = new List<IBonEnlevement>();

			// Récupération des informations d'authentification
			string identifiant = BusinessServices.SettingsService.Identifiant;
			string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

			// Récupération des dates and porc site de création des bons d'enlèvement du site
			IList<CleBon> clesBonsEnlevement = await BonEnlevementWebService.FindDatesCreationByCentreRassemblementAndEtatAsync(
				identifiant, motDePasse, identifiantCentreRassemblement, remoteEtatBonEnlevement);

			if (clesBonsEnlevement != null)
			{
				// Récupération de tous les bons d'enlèvement par date
				foreach (var clebon in clesBonsEnlevement)
				{
					// Recherche du bon d'enlèvement sur le serveur
					IBonEnlevement bonEnlevement = await BonEnlevementWebService.GetBySiteAndDateCreationAsync(
						identifiant, motDePasse, clebon.Idm, clebon.Date, identifiantCentreRassemblement, CodePaysUtils.GetCodePaysByIDM(clebon.Idm));

					// Unlike the per-site method, this always downloads and saves, with no check
					// against the local database, so a voucher already held locally is saved
					// again.
					if (bonEnlevement != null)
					{
						// Sauvegarde en base de données du bon d'enlèvement trouvé
						await BusinessServices.BonEnlevementService.SaveWithChildDataAsync(
							new List<IBonEnlevement> { bonEnlevement });
					}

					// Null results are kept as well, giving one entry per key returned by the
					// server.
					bonsEnlevement.Add(bonEnlevement);
				}
			}

			return bonsEnlevement;
		}

		/// <summary>
		/// Obtentir les bons d'enlevement concernant une étape
		/// </summary>
		/// <param name="etape">Etape de chargement</param>
		/// <returns>Liste des bons d'enlèvement</returns>
		public static async Task<IList<IBonEnlevement>> ObtenirBonsEnlevementAsync(IEtape etape)
		{
			// Récupération des bons d'enlèvement en base locale
			IList<IBonEnlevement> bonsEnlevement = await BusinessServices.BonEnlevementService.FindByEtapeAsync(etape);

			// Récupération des bons d'enlèvement sur le site
			IList<IBonEnlevement> bonsEnlevementSite = await BonEnlevementUtils.ObtenirBonsEnlevementAsync(etape.IDBdPorcSite, RemoteEtatBonEnlevement.SaisieEleveur);

			// Ajout à la liste locale
			if (bonsEnlevementSite != null)
				foreach (var bonSite in bonsEnlevementSite)
					if (!bonsEnlevement.Contains(bonSite))
						bonsEnlevement.Add(bonSite);

			// Local vouchers come first and site vouchers follow them; Contains uses the type's
			// equality, which is reference equality unless the type overrides it, so the same
			// voucher loaded twice may appear twice.
			return bonsEnlevement;
		}

		/// <summary>
		/// Permet de choisir le type de bon d'enlèvement
		/// </summary>
		/// <param name="typeBonEnlevementInitial">Type initial</param>
		/// <returns>Type sélectionné</returns>
		public static async Task<TypeBonEnlevement?> ChoisirTypeBonEnlevementAsync(TypeBonEnlevement typeBonEnlevementInitial = TypeBonEnlevement.Abattoir)
		{
			// typeBonEnlevementInitial is not read: the result depends only on the answer, where
			// Yes gives Abattoir and any other result, including a dismissed dialog, gives
			// Standard, so the method never returns null.
			QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, "Est-ce un bon Abattoir ?", "Type de bon");

			if (result == QuestionResult.Yes)
			{
				return TypeBonEnlevement.Abattoir;
			}
			else
			{
				return TypeBonEnlevement.Transfert;
			}
		}
		#endregion
	}
}
