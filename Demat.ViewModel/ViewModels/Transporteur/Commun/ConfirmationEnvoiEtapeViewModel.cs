/*
 * A view model for a send-confirmation step. When its view opens, it loads the current Etape's
 * IBonEnlevement records, copies step, driver and truck data onto them and saves them. It then
 * sends each one through BonEnlevementWebService and reduces the per-record results to the
 * tri-state Envoye. In a finally block it calls EnregistrerAsync, and the overrides
 * AvantEnregistrementEtape and ApresEnregistrementEtapeAsync then read Envoye, DateHeureEnvoi and
 * BonsEnlevementAEnvoyer to set the step and record states. ContinuerCommand navigates to the
 * configured next view.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static Demat.Business.BusinessService.BusinessServices;
using static Demat.Business.WebService.WebServices;

namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
	public class ConfirmationEnvoiEtapeViewModel : DematChauffeurViewModelBase
	{
		#region Properties

		/// <summary>
		/// State given to every sent record after a fully successful send; when null, records keep
		/// their current state and DateEnvoi is not set.
		/// </summary>
		private EtatBonEnlevement? _etatBonEnlevementFinal;
		public EtatBonEnlevement? EtatBonEnlevementFinal
		{
			get { return _etatBonEnlevementFinal; }
			set { Set(ref _etatBonEnlevementFinal, value); }
		}

		/// <summary>
		/// Replaced by a new list on each view opening, with one wrapper per record the send loop
		/// reached, in the order they were sent.
		/// </summary>
		public IList<BonEnlevementAEnvoyer> BonsEnlevementAEnvoyer { get; set; }

		private bool _envoiEnCours;
		public bool EnvoiEnCours
		{
			get { return _envoiEnCours; }
			set { Set(ref _envoiEnCours, value); }
		}

		/// <summary>
		/// Null means no definite outcome: a send is in progress, or a web service error of a type
		/// other than Autre occurred. True means every wrapper was sent, and false means at least
		/// one was not.
		/// </summary>
		private bool? _envoye;
		public bool? Envoye
		{
			get { return _envoye; }
			set { Set(ref _envoye, value); }
		}

		/// <summary>
		/// Set only when loading, updating and sending all finish without a WebServiceException; it
		/// is copied onto the step and records only when Envoye is true.
		/// </summary>
		private DateTime _dateHeureEnvoi;
		public DateTime DateHeureEnvoi
		{
			get { return _dateHeureEnvoi; }
			set { Set(ref _dateHeureEnvoi, value); }
		}

		public Type TypeVuePrecedente { get; set; }
		public Type TypeVueSuivante { get; set; }
		public object[] ParametresVueSuivante { get; set; }

		#endregion Properties

		#region Commands

		public ICommand ContinuerCommand { get; protected set; }

		#endregion Commands

		#region Constructors

		public ConfirmationEnvoiEtapeViewModel()
		{
			// Navigates to TypeVueSuivante, passing ParametresVueSuivante.
			ContinuerCommand = new RelayCommand(() => NavigationService.Navigate(TypeVueSuivante, false, ParametresVueSuivante));
		}

		#endregion Constructors

		#region Overrides

		/// <summary>
		/// The finally block saves the step and clears EnvoiEnCours even after a caught web service
		/// error.
		/// </summary>
		public async override void OnViewOpened(IView view)
		{
			base.OnViewOpened(view);

			// Resetting to null first keeps an outcome from an earlier opening from reaching the
			// save if this run fails early.
			Envoye = null;
			EnvoiEnCours = true;

			BonsEnlevementAEnvoyer = new List<BonEnlevementAEnvoyer>();

			try
			{
				try
				{
					IList<IBonEnlevement> bonsEnlevement = await BonEnlevementService.FindByEtapeAsync(Etape);
					// The records are updated and saved before sending, so the web service
					// receives the same objects with the step data already applied.
					await MettreAJourBonsEnlevementAsync(bonsEnlevement);
					await EnvoyerBonsEnlevementAsync(bonsEnlevement);
					// Example: with three records where one got an empty link, Any finds one
					// unsent, so Envoye is false. With no records at all, Envoye is true.
					Envoye = !BonsEnlevementAEnvoyer.Any(b => !b.Envoye);
					DateHeureEnvoi = DateTime.Now;
				}
				catch (WebServiceException ex)
				{
					// Only an error reported by the server (e.g. a missing certificate) counts as a definite failure; other web service
					// errors leave Envoye null, so states are not changed.
					if (ex.TypeErreur == TypeErreurWebService.Autre)
						Envoye = false;

					await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
				}
			}
			finally
			{
				// Runs even when Envoye is still null, in which case the overrides below leave
				// both step and record states unchanged.
				await EnregistrerAsync();

				EnvoiEnCours = false;

				// The background service is started only on a definite failure, not when the
				// outcome is unknown.
				if (Envoye.HasValue && !Envoye.Value)
					BackgroundService.Start();
			}
		}

		#endregion Overrides

		#region Methods

		/// <summary>
		/// For each record, this copies the driver settings and the truck plate, then branches:
		/// loading steps fill origin or intermediate-loading data, and other steps fill unloading
		/// or intermediate-step data. All records are saved together at the end.
		/// </summary>
		private async Task MettreAJourBonsEnlevementAsync(IList<IBonEnlevement> bonsEnlevement)
		{
			foreach (IBonEnlevement bonEnlevement in bonsEnlevement)
			{
				bonEnlevement.CodeChauffeur = SettingsService.Identifiant;
				bonEnlevement.Transporteur = SettingsService.Transporteur;
				bonEnlevement.NumeroAgrement = SettingsService.NumeroAgrement;

				if (Tournee.IDCamion != null)
				{
					// The truck is looked up once per record, always with the same
					// Tournee.IDCamion.
					ICamion camion = await CamionService.GetByIDAsync(Tournee.IDCamion.Value);
					bonEnlevement.Immatriculation = camion.Immatriculation;
				}

				if (Etape.Type == TypeEtape.Chargement)
				{
					if (!string.IsNullOrEmpty(Etape.NumeroCertificat))
						// Mettre à jour le numéro de certificat.
						bonEnlevement.NumeroCertificat = Etape.NumeroCertificat.ToUpper();

					// At an Abattoir or Groupement site, the step site is written as the owner
					// site. At a Camion or CentreRassemblement site, it is written as an
					// intermediate loading step instead.
					if (Etape.TypeSite == TypeSite.Abattoir || Etape.TypeSite == TypeSite.Groupement)
					{
						// Renseigner l'abattoir sur le bon d'enlèvement si nécessaire
						// pour synchroniser le site de chargement dans les données.
						bonEnlevement.IDMSiteProprietaire = Etape.IDBdPorcSite;
						bonEnlevement.NomSiteProprietaire = Etape.NomImmatriculationSite;
						bonEnlevement.RaisonSocialeSiteProprietaire = Etape.RaisonSocialeSite;
						bonEnlevement.CodePaysSiteProprietaire = Etape.CodePaysSite;
						bonEnlevement.AdresseSiteProprietaire = Etape.AdresseSite;
						bonEnlevement.CodePostalSiteProprietaire = Etape.CodePostalSite;
						bonEnlevement.CommuneSiteProprietaire = Etape.CommuneSite;
						bonEnlevement.Latitude = Etape.Latitude;
						bonEnlevement.Longitude = Etape.Longitude;
						bonEnlevement.DateHeureEnlevement = Etape.DateHeureEtape;
						bonEnlevement.DureeChargement = Etape.Duree;
					}
					else
					{
						bonEnlevement.DateHeureEtapeChargement = Etape.DateHeureEtape;

						if (Etape.TypeSite == TypeSite.Camion)
						{
							bonEnlevement.IdentifiantEtapeChargement = Etape.NomImmatriculationSite;
							bonEnlevement.TypeLieuEtape = TypeLieuEtape.Camion;
						}
						else if (Etape.TypeSite == TypeSite.CentreRassemblement)
						{
							bonEnlevement.IdentifiantEtapeChargement = Etape.IDBdPorcSite;
							bonEnlevement.TypeLieuEtape = TypeLieuEtape.CentreAllotement;

							// Ajouter 1 minute à l'heure de chargement pour éviter l'erreur
							// "La date de l'étape est antérieure ou égale à l'étape précédente".
							if (bonEnlevement.DateHeureEtape != null && bonEnlevement.DateHeureEtape >= Etape.DateHeureEtape)
								bonEnlevement.DateHeureEtapeChargement = bonEnlevement.DateHeureEtape.Value.AddMinutes(1);
						}

						await MettreAJourNombresEtapeAsync(bonEnlevement);
					}

					bonEnlevement.IDOperateurTransport = Etape.IDOperateurTransport;
					bonEnlevement.CommentaireChauffeur = Etape.Commentaire;
					bonEnlevement.PhotoChauffeur = Etape.Photo;
					bonEnlevement.CamionVideAvant = Etape.CamionVideAvant;

					// Lots are built only for loaded records that have none yet, so reopening the
					// view does not add a second set.
					if (bonEnlevement.Etat == EtatBonEnlevement.Charge && ( bonEnlevement.Lots == null || bonEnlevement.Lots.Count == 0 ))
						await MettreAJourLotsAsync(bonEnlevement);
				}
				else
				{
					if (Etape.TypeSite == TypeSite.Abattoir)
					{
						// Group data is copied only onto loaded records, and only when the step
						// names a group or is marked ElevageIndependant.
						if (bonEnlevement.Etat == EtatBonEnlevement.Charge && ( Etape.IDGroupement != null || Etape.ElevageIndependant == true ))
						{
							bonEnlevement.IDGroupement = Etape.IDGroupement;
							bonEnlevement.ElevageIndependant = Etape.ElevageIndependant;
							bonEnlevement.TypeCommercialisation = Etape.TypeCommercialisation;
						}

						if (Etape.SignatureDestinataire != null)
							bonEnlevement.SignatureDestinataire = Etape.SignatureDestinataire;
					}

					if (Etape.TypeSite == TypeSite.Abattoir || Etape.TypeSite == TypeSite.Groupement)
					{
						if (!string.IsNullOrEmpty(Etape.NumeroCertificat))
							// Mettre à jour le numéro de certificat.
							bonEnlevement.NumeroCertificat = Etape.NumeroCertificat.ToUpper();

						if (Etape.TypeSite == TypeSite.Abattoir)
						{
							// Forcing this to false makes the unloading block below always run for
							// an Abattoir site.
							bonEnlevement.SiteDechargementInconnu = false;
							bonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Abattoir;
						}
						else
						{
							// For a Groupement, the unloading site counts as known only if an
							// abattoir matches the site's IDBdPorc.
							IAbattoir abattoir = await BusinessServices.AbattoirService.FindByIDBdPorcAsync(Etape.IDBdPorcSite);

							if (abattoir != null)
							{
								// Renseigner l'abattoir sur le bon d'enlèvement pour synchroniser le site de déchargement
								// dans les données alors qu'il déjà été renseigné avec une autre ligne sur le serveur.
								bonEnlevement.IDSiteDechargement = abattoir.ID;
								bonEnlevement.SiteDechargementInconnu = false;
							}
						}

						// GetValueOrDefault treats null as false, so this block is skipped only
						// when the flag is true and no abattoir matched.
						if (!bonEnlevement.SiteDechargementInconnu.GetValueOrDefault())
						{
							bonEnlevement.IDBdPorcSiteDechargement = Etape.IDBdPorcSite;
							bonEnlevement.NomImmatriculationSiteDechargement = Etape.NomImmatriculationSite;
							bonEnlevement.RaisonSocialeSiteDechargement = Etape.RaisonSocialeSite;
							bonEnlevement.CodePaysSiteDechargement = Etape.CodePaysSite;
							bonEnlevement.AdresseSiteDechargement = Etape.AdresseSite;
							bonEnlevement.CodePostalSiteDechargement = Etape.CodePostalSite;
							bonEnlevement.CommuneSiteDechargement = Etape.CommuneSite;
							bonEnlevement.DateHeureDechargement = Etape.DateHeureEtape;
						}
					}
					else
					{
						if (Etape.TypeSite == TypeSite.Camion)
						{
							bonEnlevement.IdentifiantEtape = Etape.NomImmatriculationSite;
							bonEnlevement.TypeLieuEtape = TypeLieuEtape.Camion;
						}
						else if (Etape.TypeSite == TypeSite.CentreRassemblement)
						{
							bonEnlevement.IdentifiantEtape = Etape.IDBdPorcSite;
							bonEnlevement.TypeLieuEtape = TypeLieuEtape.CentreAllotement;
						}

						// At a Camion or CentreRassemblement site, only the intermediate-step
						// identifier, place type and time are written.
						bonEnlevement.DateHeureEtape = Etape.DateHeureEtape;
					}

					if (Etape.TypeSite == TypeSite.Abattoir)
					{
						// Renseigner l'abattoir sur le bon d'enlèvement si nécessaire
						// pour synchroniser le site de chargement dans les données.
						bonEnlevement.IDMSiteProprietaire = Etape.IDBdPorcSite;
						bonEnlevement.NomSiteProprietaire = Etape.NomImmatriculationSite;
						bonEnlevement.RaisonSocialeSiteProprietaire = Etape.RaisonSocialeSite;
						bonEnlevement.CodePaysSiteProprietaire = Etape.CodePaysSite;
						bonEnlevement.AdresseSiteProprietaire = Etape.AdresseSite;
						bonEnlevement.CodePostalSiteProprietaire = Etape.CodePostalSite;
						bonEnlevement.CommuneSiteProprietaire = Etape.CommuneSite;
						bonEnlevement.Latitude = Etape.Latitude;
						bonEnlevement.Longitude = Etape.Longitude;
						// An existing pickup time is kept; otherwise the record's step time is
						// used.
						if (bonEnlevement.DateHeureEnlevement == null)
							bonEnlevement.DateHeureEnlevement = bonEnlevement.DateHeureEtape;
						bonEnlevement.DureeChargement = Etape.Duree;
					}

					await MettreAJourNombresEtapeAsync(bonEnlevement);

					// The step comment is appended directly with no separator, so "A" followed by
					// "B" gives "AB".
					if (bonEnlevement.CommentaireChauffeur != null)
						bonEnlevement.CommentaireChauffeur += Etape.Commentaire;
					else
						bonEnlevement.CommentaireChauffeur = Etape.Commentaire;

					bonEnlevement.CamionVideApres = Etape.CamionVideApres;
				}
			}

			await BonEnlevementService.SaveAsync(bonsEnlevement);
		}

		/// <summary>
		/// Creates one lot per Nombre, copying the pig type and count and using IDMSiteProprietaire
		/// as Tatouage. It then saves the record's whole Lots list.
		/// </summary>
		private static async Task MettreAJourLotsAsync(IBonEnlevement bonEnlevement)
		{
			foreach (INombre nombre in bonEnlevement.Nombres)
			{
				ILot lot = LotService.CreateObject();
				lot.IDBonEnlevement = bonEnlevement.ID;
				lot.IDTypePorc = nombre.IDTypePorc;
				lot.TypePorc = nombre.TypePorc;
				lot.NombreEleveur = nombre.NombreAnimaux;
				lot.Tatouage = bonEnlevement.IDMSiteProprietaire;

				if (bonEnlevement.Lots == null)
					bonEnlevement.Lots = new List<ILot>();

				bonEnlevement.Lots.Add(lot);
			}

			await LotService.SaveAsync(bonEnlevement.Lots);
		}

		/// <summary>
		/// Rebuilds the step counts as TypeNombre.Etape copies of Nombres. Existing step counts are
		/// first deleted in storage by record ID and the list is reset. When Nombres is null,
		/// nothing changes.
		/// </summary>
		private async Task MettreAJourNombresEtapeAsync(IBonEnlevement bonEnlevement)
		{
			if (bonEnlevement.Nombres != null)
			{
				if (bonEnlevement.NombresEtape != null)
				{
					await NombreService.SupprimerNombresEtapeAsync(bonEnlevement.ID);
					bonEnlevement.NombresEtape = new List<INombre>();
				}

				foreach (INombre nombre in bonEnlevement.Nombres)
				{
					INombre nombreEtape = NombreService.CreateObject();
					nombreEtape.IDBonEnlevement = bonEnlevement.ID;
					nombreEtape.Type = TypeNombre.Etape;
					nombreEtape.IDTypePorc = nombre.IDTypePorc;
					nombreEtape.TypePorc = nombre.TypePorc;
					nombreEtape.NombreAnimaux = nombre.NombreAnimaux;
					nombreEtape.NombreMortsAccident = nombre.NombreMortsAccident;
					nombreEtape.NombreMortsChetifs = nombre.NombreMortsChetifs;
					nombreEtape.NombreMortsTransport = nombre.NombreMortsTransport;
					nombreEtape.NombreMortsEuthanasie = nombre.NombreMortsEuthanasie;
					nombreEtape.ErreurComptage = nombre.ErreurComptage;
					nombreEtape.NombreSupplementaires = nombre.NombreSupplementaires;

					// The deleted rows are no longer in this list; only the copies are added.
					if (bonEnlevement.NombresEtape == null)
						bonEnlevement.NombresEtape = new List<INombre>();

					bonEnlevement.NombresEtape.Add(nombreEtape);
				}

				await NombreService.SaveAsync(bonEnlevement.NombresEtape);
			}
		}

		private async Task EnvoyerBonsEnlevementAsync(IList<IBonEnlevement> bonsEnlevement)
		{
			string identifiant = SettingsService.Identifiant;
			// The password is decrypted once and reused for every record in the loop.
			string motDePasse = CryptographyUtils.Decrypt(SettingsService.Password);

			foreach (IBonEnlevement bonEnlevement in bonsEnlevement)
			{
				BonEnlevementAEnvoyer bonEnlevementAEnvoyer = new BonEnlevementAEnvoyer(bonEnlevement);
				// The wrapper is added before the call, so if a call throws, the records after it
				// never enter the list and are not updated after saving.
				BonsEnlevementAEnvoyer.Add(bonEnlevementAEnvoyer);

				string lien = await BonEnlevementWebService.EnregistrerPourLienAsync(bonEnlevement, identifiant, motDePasse, this);
				// A null or empty link counts as not sent; the link is stored on the record either
				// way.
				bonEnlevementAEnvoyer.Envoye = !string.IsNullOrEmpty(lien);
				bonEnlevement.Lien = lien;
			}
		}

		/// <summary>
		/// Maps Envoye onto the step: true gives Envoyee with the send time, false gives
		/// ErreurEnvoi, and null leaves the step unchanged. It returns true in all three cases.
		/// </summary>
		protected override bool AvantEnregistrementEtape()
		{
			if (Envoye != null)
			{
				if (Envoye.Value)
				{
					Etape.Etat = EtatEtape.Envoyee;
					Etape.DateHeureEnvoi = DateHeureEnvoi;
				}
				else
				{
					Etape.Etat = EtatEtape.ErreurEnvoi;
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the outcome to the records reached by the send loop, then saves them with their
		/// child data in one call. Nothing is saved when Envoye is null.
		/// </summary>
		protected override async Task<bool> ApresEnregistrementEtapeAsync()
		{
			if (Envoye != null)
			{
				foreach (BonEnlevementAEnvoyer bonEnlevementAEnvoyer in BonsEnlevementAEnvoyer)
				{
					if (Envoye.Value)
					{
						if (EtatBonEnlevementFinal != null)
						{
							bonEnlevementAEnvoyer.BonEnlevement.Etat = EtatBonEnlevementFinal.Value;
							bonEnlevementAEnvoyer.BonEnlevement.DateEnvoi = DateHeureEnvoi;
						}
					}
					else
					{
						// On failure every wrapper is marked ErreurEnvoi, including those whose
						// own link came back non-empty.
						bonEnlevementAEnvoyer.BonEnlevement.Etat = EtatBonEnlevement.ErreurEnvoi;
					}
				}

				await BonEnlevementService.SaveWithChildDataAsync(BonsEnlevementAEnvoyer.Select(be => be.BonEnlevement).ToList());
			}

			return true;
		}

		#endregion Methods
	}
}
