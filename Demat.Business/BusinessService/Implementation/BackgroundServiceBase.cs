/*
 * Pushes locally stored removal slips (BonEnlevement), rounds (Tournee) and audits to the server
 * through the web services, then updates or deletes the local copies according to each server
 * answer. Each public method reads the credentials from the settings service, loads the records
 * that are in a waiting state and handles them one by one in list order. Each returns an
 * IResultatEnvoi with counts and a flag saying whether everything went through. On failure, the
 * slip and audit-sending methods return null, the round method rethrows after cleanup, and
 * SynchroniserAuditsAsync lets exceptions reach its caller. Cleanup goes through the
 * GererExceptionAsync overloads, which receive the record that was being handled when the error
 * occurred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using static Demat.Business.WebService.WebServices;
using Valderel.Core.Dao;
using Microsoft.Azure.Mobile.Analytics;
using Newtonsoft.Json.Linq;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// The send methods reach settings, data and web services only through static entry points, so
    /// they read no instance state.
    /// </summary>
    public abstract class BackgroundServiceBase
    {
        private bool _envoiEnCours;

        /// <summary>
        /// Envoie les bons d'enlevements enregistrés dans la base de donnée sur le serveur
        /// </summary>
        /// <returns></returns>
        public async Task<IResultatEnvoi> EnvoyerTousLesBonsAsync()
        {
			IResultatEnvoi resultat;

            string identifiant = BusinessServices.SettingsService.Identifiant;
            // The stored password is decrypted once here and reused as the destination password
            // for every slip when the profile is not Eleveur.
            string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

            //Récupération des bons à envoyer
            IList<BonEnlevement> bons = await Valderel.Core.Dao.DataService.Instance.GetItemsAsync<BonEnlevement, string>(e => (int)e.Etat == (int)EtatBonEnlevement.EnAttenteEnvoi || (int)e.Etat == (int)EtatBonEnlevement.EnAttenteReset || (int)e.Etat == (int)EtatBonEnlevement.EnAttenteSuppression).ConfigureAwait(false);

			//S'il faut envoyer des bons, on récupère les sites de chargements par défaut de l'éleveur
			IList<ISiteChargement> sitesChargement = await BusinessServices.SiteChargementService.GetAsync();

			// Only a deletion refused by the server clears this flag; a slip whose send fails
			// simply stays in EnAttenteEnvoi.
			bool tousLesBonsEnvoyes = true;
            int nbBonsEnvoyes = 0;
			int nbBonsSupprimes = 0;
			// Tracks the slip in progress so the catch blocks can clean up that exact slip.
			BonEnlevement bonCourant = null;
            try
            {
                foreach (BonEnlevement bon in bons)
                {
					bonCourant = bon;
					string idDestination;
					string motDePasseDestination;

					//Mobile
					if (BusinessServices.SettingsService.ProfilUtilisateur == BusinessService.Interface.ProfilUtilisateur.Eleveur)
					{
						// For the Eleveur profile the destination is the IDM of the slip's loading
						// site. If no site matches, First throws InvalidOperationException, which
						// the general catch turns into a null result.
						idDestination = sitesChargement.Where(s => s.ID == bon.IDSiteChargement).First().IDM;
						motDePasseDestination = null;
					}
					else //Ordipda
					{
						// Other profiles send with the account's own identifier and decrypted
						// password.
						idDestination = identifiant;
						motDePasseDestination = motDePasse;
					}

					//bon en attente d'envoi
					if (bon.Etat == EtatBonEnlevement.EnAttenteEnvoi)
                    {
						// Success means the call returned a non-empty string; that string becomes
						// the slip's Lien.
						if (await BonEnlevementWebService.EnregistrerPourLienAsync(bon, idDestination, motDePasseDestination) is string lien && !string.IsNullOrEmpty(lien)) //envoi
						{
							bon.Etat = EtatBonEnlevement.Envoye;
							bon.DateEnvoi = DateTime.Now;
							bon.Lien = lien;
							nbBonsEnvoyes++;
						}
						// Saved whether or not the send succeeded, so a failed slip keeps
						// EnAttenteEnvoi and is retried on the next call.
						await BusinessServices.BonEnlevementService.SaveAsync(bon);
					}
                    else if(bon.Etat == EtatBonEnlevement.EnAttenteReset) { //bon en attente de reset
						//Il faut que le bon soit en base sur le serveur
						if (!string.IsNullOrEmpty(bon.Lien)) //deja en base, il faut supprimer
						{
							//on essaie de supprimer depuis le serveur

							if (await Demat.Business.WebService.WebServices.BonEnlevementWebService.DeleteByLienAsync(idDestination, CryptographyUtils.Encrypt(motDePasseDestination), bon.Lien) > 0) {
								// The local slip is deleted only when the server reports a
								// positive count. Otherwise it stays in EnAttenteReset and the
								// loop moves on.
								await BusinessServices.BonEnlevementService.DeleteByIDAsync(bon.ID);
								nbBonsSupprimes++;
							}
						}
						else
						{
							// Without a Lien the slip never reached the server, so it is only
							// deleted locally and is not counted in nbBonsSupprimes.
							await BusinessServices.BonEnlevementService.DeleteByIDAsync(bon.ID);
						}
					}
					else if(bon.Etat == EtatBonEnlevement.EnAttenteSuppression)
					{
						if(await BonEnlevementWebService.SupprimerAsync(bon, idDestination, motDePasseDestination)) {
							nbBonsSupprimes++;
							await BusinessServices.BonEnlevementService.DeleteByIDAsync(bon.ID);
						}
						else
						{
							// A refused deletion stops the loop: later slips stay untouched and
							// the synchronisation below is skipped.
							tousLesBonsEnvoyes = false;
							break;
						}
					}
					
                }

				// Cleared so that an error during the synchronisation does not trigger cleanup of
				// the last slip.
				bonCourant = null;
				//Synchro de la liste de bovins, donc on a besoin des bons en base !
				if (bons.Count > 0 && tousLesBonsEnvoyes && BusinessServices.SettingsService.ProfilUtilisateur != BusinessService.Interface.ProfilUtilisateur.Chauffeur)
					await BusinessServices.SyncService.SynchronizeEleveurAsync(sitesChargement, false, true);


				// Example: two slips sent and one deletion refused gives ToutEnvoye false,
				// NombreEnvoye 2, NombreSupprime 0.
				resultat = new ResultatEnvoi
                {
                    ToutEnvoye = tousLesBonsEnvoyes,
                    NombreEnvoye = nbBonsEnvoyes,
					NombreSupprime = nbBonsSupprimes
                };

            }
            catch (WebServiceException wse)
            {
                // On a network error the slip is left as it is, so it can be retried. Both catch
                // branches return null, discarding the counts.
                if (wse.TypeErreur != TypeErreurWebService.Reseau)
					await GererExceptionAsync(bonCourant);
                resultat = null;
            }
            catch (Exception e)
            {
				await GererExceptionAsync(bonCourant);
				resultat = null;
            }

            return resultat;
        }

        /// <summary>
        /// Deletes the local slip only when it is in EnAttenteSuppression; slips in any other
        /// state, or a null slip, are left unchanged.
        /// </summary>
        private async Task GererExceptionAsync(BonEnlevement bon = null)
        {
			if (bon != null)
			{
				if (bon.Etat != EtatBonEnlevement.EnAttenteEnvoi && 
					bon.Etat == EtatBonEnlevement.EnAttenteSuppression) //Il faut supprimer
				{
					await BusinessServices.BonEnlevementService.DeleteByIDAsync(bon.ID);
				}
			}
        }

		/// <summary>
		/// The switch has no cases, so this overload currently has no effect even when a round is
		/// given.
		/// </summary>
		private async Task GererExceptionAsync(Tournee tournee = null)
		{
			if(tournee != null)
			{
				switch (tournee.Etat)
				{
				}
			}
		}

        /// <summary>
        /// Envoie les tournées à envoyer au serveur
        /// </summary>
        /// <returns></returns>
        public async Task<IResultatEnvoi> EnvoyerToutesLesTourneesAsync()
        {
            IResultatEnvoi resultat;

            string identifiant = BusinessServices.SettingsService.Identifiant;

            // With no identifier the method returns null without reading the database.
            if (string.IsNullOrWhiteSpace(identifiant))
            {
                resultat = null;
            }
            else
            {
                string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                //Récupération des tournées à envoyer
                IList<Business.BusinessObject.Implementation.Tournee> tournees = await Valderel.Core.Dao.DataService.Instance.GetItemsAsync<Tournee, string>(t => (int)t.Etat == (int)EtatTournee.EnAttenteEnvoi).ConfigureAwait(false);

                bool toutesLesTourneesEnvoyees = true;
                int nbTourneesEnvoyees = 0;
				Tournee tourneeCourante = null;
                try
                {
                    foreach (Tournee tournee in tournees)
                    {
						tourneeCourante = tournee;
						// The query only returns EnAttenteEnvoi rounds, so the outcome rests on
						// the server call. The first refusal ends the loop with the flag set to
						// false.
						if (tournee.Etat == EtatTournee.EnAttenteEnvoi && await TourneeWebService.EnregistrerAsync(tournee, identifiant, motDePasse))
						{
							tournee.Etat = EtatTournee.Envoyee;
							tournee.DateHeureEnvoi = DateTime.Now;
							nbTourneesEnvoyees++;

							// Saved only after a successful send; a refused round keeps its
							// waiting state.
							await BusinessServices.TourneeService.SaveAsync(tournee);

						}
						else
						{
							toutesLesTourneesEnvoyees = false;
							break;
						}
                    }
					tourneeCourante = null;

                    resultat = new ResultatEnvoi
                    {
                        ToutEnvoye = toutesLesTourneesEnvoyees,
                        NombreEnvoye = nbTourneesEnvoyees
                    };
                }
                catch (WebServiceException wse)
                {
                    if (wse.TypeErreur != TypeErreurWebService.Reseau)
						await GererExceptionAsync(tourneeCourante);
					// Rethrown after cleanup, so callers of this method see the exception instead
					// of a null result.
					throw;
                }
                catch (Exception e)
                {
					await GererExceptionAsync(tourneeCourante);
					throw;
                }
            }

            return resultat;
        }

        /// <summary>
        /// Envoie les audits en attente d'envoi au serveur
        /// </summary>
        /// <returns></returns>
        public async Task<IResultatEnvoi> EnvoyerTousLesAuditsAEnvoyerAsync()
        {
            string identifiant = BusinessServices.SettingsService.Identifiant;
            string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

            IList<IAudit> audits = await BusinessServices.AuditService.GetAll(null, (int)EtatAudit.EnAttenteEnvoi);
			bool auditsOk = true;
			int nbAuditEnvoyes = 0;
			try
			{
				// Unlike the slip and round loops, a failure does not stop this loop, so every
				// waiting audit is attempted.
				foreach (IAudit a in audits)
				{
					string auditJson = await AuditWebService.ConvertAuditToJson(a);
					string reponse = await AuditWebService.SendAuditAsync(identifiant, motDePasse, auditJson);

					// A non-empty response counts as acceptance, and the local audit is then
					// removed together with its children.
					if (a.Etat == EtatAudit.EnAttenteEnvoi && !string.IsNullOrEmpty(reponse)) //on doit supprimer en base
					{
						await BusinessServices.AuditService.DeleteWithChildrenAsync(a);
						nbAuditEnvoyes++;
					}
					else
					{
						auditsOk = false;
					}
				}

				return new ResultatEnvoi
				{
					ToutEnvoye = auditsOk,
					NombreEnvoye = nbAuditEnvoyes
				};
			}
			catch (Exception)
			{
				// Audits already deleted before the exception stay deleted, but their count is
				// lost because null is returned.
				return null;
			}
        }

        /// <summary>
        /// Envoie les audits à synchroniser au serveur
        /// </summary>
        /// <returns></returns>
        public async Task<IResultatEnvoi> SynchroniserAuditsAsync()
        {
            string identifiant = BusinessServices.SettingsService.Identifiant;
            string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

            IList<IAudit> audits = await BusinessServices.AuditService.GetAll(null, (int)EtatAudit.EnAttenteSynchronisation);
			bool auditsOk = true;
			int nbAuditEnvoyes = 0;
			foreach (IAudit a in audits)
			{
				// The audit is converted with the extra "EN_COURS_MOBILE" argument before being
				// sent.
				string auditJson = await AuditWebService.ConvertAuditToJson(a, "EN_COURS_MOBILE");
				string reponse = await AuditWebService.SendAuditAsync(identifiant, motDePasse, auditJson);

				if (!string.IsNullOrEmpty(reponse))
				{
					JObject reponseJsonObject = null;
					// Counted as sent as soon as the response is non-empty, even if the auditId
					// check below does not match.
					nbAuditEnvoyes++;
					if (!string.IsNullOrEmpty(reponse))
					{
						// This method has no try block, so a non-JSON response makes JObject.Parse
						// throw to the caller.
						reponseJsonObject = JObject.Parse(reponse);
					}

					//renvoi de la date de synchro parsée dans la réponse
					if (reponseJsonObject["auditId"] != null && ((string)reponseJsonObject["auditId"]).Equals(((IBdPorcObject)a).IDBdPorc))
					{
						// The audit is saved only when the server's auditId equals its IDBdPorc.
						// It then takes the server's dateSynchro if present, otherwise the local
						// time.
						if (!string.IsNullOrEmpty((string)reponseJsonObject["dateSynchro"]))
						{
							// DateTime.Parse uses the current culture and throws FormatException
							// on a value it cannot read.
							a.DateSynchronisation = DateTime.Parse((string)reponseJsonObject["dateSynchro"]);
						}
						else
						{
							a.DateSynchronisation = DateTime.Now;
						}

						await BusinessServices.AuditService.SaveAsync(a);
					}
				}
				else
				{
					auditsOk = false;
				}
			}

			return new ResultatEnvoi
			{
				ToutEnvoye = auditsOk,
				NombreEnvoye = nbAuditEnvoyes
			};
        }

        /// <summary>
        /// Envoie les audits à supprimer au serveur
        /// </summary>
        /// <returns></returns>
        public async Task<IResultatEnvoi> EnvoyerTousLesAuditsASupprimerAsync()
        {
            string identifiant = BusinessServices.SettingsService.Identifiant;
            string motDePasse = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

            // Unlike the other audit methods, these audits are loaded directly from the data
            // service, filtered on EnAttenteSuppression.
            IList<BusinessObject.Implementation.Audit.Audit> audits = await Valderel.Core.Dao.DataService.Instance.GetItemsAsync<BusinessObject.Implementation.Audit.Audit, string>(a => (int)a.Etat == (int)EtatAudit.EnAttenteSuppression).ConfigureAwait(false);
			bool auditsOk = true;
			int nbAuditEnvoyes = 0;
			try
			{
				foreach (IAudit a in audits)
				{
					// The server is called only for audits awaiting deletion. If it refuses, the
					// IDBdPorc "0" check below still gets its turn.
					if (a.Etat == EtatAudit.EnAttenteSuppression && await AuditWebService.DeleteAuditAsync(identifiant, motDePasse, a))
					{
						await BusinessServices.AuditService.DeleteWithChildrenAsync(a);
						nbAuditEnvoyes++;
					}
					else if (a.Etat == EtatAudit.EnAttenteSuppression && ((IBdPorcObject)a).IDBdPorc == "0")
					{
						// Removed locally but not added to nbAuditEnvoyes.
						await BusinessServices.AuditService.DeleteWithChildrenAsync(a);
					} else {
						// The audit stays in EnAttenteSuppression and the loop continues with the
						// next one.
						auditsOk = false;
					}
				}

				return new ResultatEnvoi
				{
					ToutEnvoye = auditsOk,
					NombreEnvoye = nbAuditEnvoyes
				};
			}
			catch (Exception)
			{
				// Any exception, including one from a local deletion, returns null.
				return null;
			}
        }
    }
}
