/*
 * Main menu for a driver that offers commands to consult the current route, enter a loading or
 * unloading step, view forecast routes and delete the current route. Each open of the view
 * recomputes two enabling flags from the stored route and steps, and may first offer to resume a
 * step still in progress. The loading and unloading commands open the same place-of-step page,
 * told apart only by the step type they pass. Deleting a route first reconciles each linked
 * removal slip with the web service, then deletes the route locally and resynchronises.
 */
using System;
using Valderel.Core.Navigation;
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight.Command;
using static Demat.Business.BusinessService.BusinessServices;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using Demat.ViewModel.Properties;
using static Demat.Business.WebService.WebServices;
using System.Net;

namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
	/// <summary>
	/// Page de menu principal
	/// </summary>
	public class MenuPrincipalChauffeurViewModel : DematChauffeurViewModelBase
	{
		#region Properties

		/// <summary>
		/// Camion
		/// </summary>
		private ICamion _camion;
		/// <summary>
		/// Camion
		/// </summary>
		public ICamion Camion
		{
			get { return _camion; }
			// Set raises the change notification only when the value actually differs.
			set { Set(ref _camion, value); }
		}

		/// <summary>
		/// Saisie dechargement autorisee
		/// </summary>
		private bool _saisieDechargementAutorisee = false;
		/// <summary>
		/// Saisie dechargement autorisee
		/// </summary>
		public bool SaisieDechargementAutorisee
		{
			// Recomputed in OnViewOpened: true only when the loaded route has at least one loading
			// step.
			get { return _saisieDechargementAutorisee; }
			set { Set(ref _saisieDechargementAutorisee, value); }
		}

		/// <summary>
		/// Consultation tournee prevue autorisee
		/// </summary>
		private bool _consultationTourneePrevisionnelleAutorisee = false;
		/// <summary>
		/// Consultation tournee prevue autorisee
		/// </summary>
		public bool ConsultationTourneePrevisionnelleAutorisee
		{
			// Recomputed in OnViewOpened: true when the driver has at least one forecast route
			// stored.
			get { return _consultationTourneePrevisionnelleAutorisee; }
			set { Set(ref _consultationTourneePrevisionnelleAutorisee, value); }
		}

		#endregion

		#region Commands

		/// <summary>
		/// Command: Consulter tournee en cours
		/// </summary>
		public ICommand ConsulterTourneeEnCoursCommand { get; private set; }

		/// <summary>
		/// Command: Saisir chargement
		/// </summary>
		public ICommand SaisirChargementCommand { get; private set; }

		/// <summary>
		/// Command: Saisir dechargement
		/// </summary>
		public ICommand SaisirDechargementCommand { get; private set; }

		/// <summary>
		/// Command: Consulter tournees prevues
		/// </summary>
		public ICommand ConsulterTourneesPrevisionnellesCommand { get; private set; }

		/// <summary>
		/// Command: Supprimer la tournee en cours
		/// </summary>
		public ICommand DeleteTourneeCommand { get; private set; }

		#endregion


		#region Constructeur

		/// <summary>
		/// Constructeur
		/// </summary>
		public MenuPrincipalChauffeurViewModel()
			: base()
		{
			// Each navigation passes the current route and, except for forecast consultation, this
			// menu's view type so the target page can return here.
			ConsulterTourneeEnCoursCommand = new RelayCommand(() =>
			{
				NavigationService.Navigate(typeof(IConsultationValidationTourneeView), false, Tournee, typeof(IMenuPrincipalChauffeurView));
			});

			SaisirChargementCommand = new RelayCommand(() =>
			{
				NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Camion, TypeEtape.Chargement, typeof(IMenuPrincipalChauffeurView));
			});

			SaisirDechargementCommand = new RelayCommand(() =>
			{
				NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Camion, TypeEtape.Dechargement, typeof(IMenuPrincipalChauffeurView));
			});

			ConsulterTourneesPrevisionnellesCommand = new RelayCommand(() =>
			{
				NavigationService.Navigate(typeof(IConsultationTourneesView), false, Tournee);
			});

			DeleteTourneeCommand = new RelayCommand(async () =>
			{
				if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, "Etes-vous sur de vouloir supprimer la tournée en cours ?") == QuestionResult.Yes)
				{
					// Only collection routes that are still upcoming or validated count. If none
					// exists, or the menu no longer holds a route (a second tap answered after the
					// first delete), nothing is deleted.
					var liTournees = await TourneeService.FindByChauffeurTypeAndEtatsAsync(SettingsService.Identifiant, TypeTournee.Realisee, new List<EtatTournee>() { EtatTournee.EnCours, EtatTournee.EnAttenteValidation });
					// The route list is used here only for its count; the route actually deleted
					// is the one this menu holds.
					if (Tournee != null && liTournees.Count > 0)
					{
						var liBonEnlevementsTournee = await BonEnlevementService.FindByIDTourneeAsync(Tournee.ID);
						foreach (var be in liBonEnlevementsTournee)
						{
							// Slips with no link were never sent, so they are left untouched here.
							if (!string.IsNullOrEmpty(be.Lien))
							{
								HttpStatusCode httpStatusCode = await BonEnlevementWebService.DeleteByLienAsync(SettingsService.Identifiant, SettingsService.Password, be.Lien);
								// A zero status reopens the slip locally: state OUVERT and all
								// step links cleared, then saved.
								if (httpStatusCode == 0)
								{
									try
									{
										be.Etat = EtatBonEnlevement.OUVERT;
										be.IDEtapeChargement = null;
										be.IDEtapeDechargement = null;
										be.IdentifiantEtapeChargement = null;
										await BonEnlevementService.SaveWithChildDataAsync(new List<IBonEnlevement>() { be });
									}
									catch (Exception)
									{
									}
								}
								else if (httpStatusCode >= HttpStatusCode.BadRequest && httpStatusCode < HttpStatusCode.InternalServerError)
								{
									await BonEnlevementService.DeleteAsync(new List<IBonEnlevement>() { be });
								}
							}
						}
						var tournee = Tournee;
						await TourneeService.DeleteByIDAsync(tournee.ID);
						liTournees.Clear();
						try
						{
							// A web service failure is only shown to the driver; the route is
							// still cleared and deletion confirmed, since the local delete already
							// happened.
							await SyncService.SynchronizeChauffeurAsync(false, false, this);
						}
						catch (Demat.Business.WebService.WebServiceException ex)
						{
							await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
						}
						Tournee = null;
						await MessageService.Instance.DisplayInfoMessageAsync("La suppression de la tournée a été effectuée", "Confirmation");
					}
					else
					{
						await MessageService.Instance.DisplayInfoMessageAsync("Aucune tournée en cours", "Information");
					}
				}
			});
		}

		#endregion


		#region Methode

		/// <summary>
		/// Action effectuée à l'ouverture
		/// </summary>
		/// <param name="view">vue</param>
		public override async void OnViewOpened(IView view)
		{
			base.OnViewOpened(view);

			// Flags are reset before any await so the view never shows permissions from a previous
			// route while data loads.
			SaisieDechargementAutorisee = false;
			ConsultationTourneePrevisionnelleAutorisee = false;

			// Started without awaiting so the forecast lookup runs alongside step loading; its
			// result is awaited at the end.
			var liTournees = TourneeService.FindByChauffeurAndTypeAsync(SettingsService.Identifiant, TypeTournee.Previsionnelle);

			if (Tournee != null)
			{
				var t = Tournee;
				// Steps are reloaded from storage on every open, replacing whatever the route
				// object held.
				t.Etapes = await EtapeService.FindByTourneeAsync(Tournee.ID);
				var liEtapes = Tournee.Etapes;
				if (liEtapes != null)
				{
					// When several steps are in progress, the one with the lowest Ordre is
					// offered.
					var etapeEncours = liEtapes.Where(e => e.Etat == EtatEtape.EnCours).OrderBy(e => e.Ordre).FirstOrDefault();
					if (etapeEncours != null)
					{
						string actionEtape = etapeEncours.Type == TypeEtape.Chargement ? Resources.Chargement.ToLower() : Resources.Dechargement.ToLower();
						// Falls back to IDBdPorcSite when the site has no name and registration
						// text.
						string nomSite = string.IsNullOrEmpty(etapeEncours.NomImmatriculationSite) ? etapeEncours.IDBdPorcSite : etapeEncours.NomImmatriculationSite;
						string message = string.Format(Tournee.Type == TypeTournee.Previsionnelle
								? Resources.RecuperationEtapePrevue
								: Resources.RecuperationEtapeEnCours, actionEtape, nomSite);

						// Cancel leaves the step in progress, as it is.
						var reponse = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, message, Resources.DemandeConfirmation);
						if (reponse == QuestionResult.Yes)
						{
							NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, etapeEncours, typeof(IMenuPrincipalChauffeurView));
						}
						else if (reponse == QuestionResult.No && Tournee.Type == TypeTournee.Realisee)
						{
							liEtapes.Remove(etapeEncours);
							await EtapeService.DeleteByIDAsync(etapeEncours.ID);

							// Removing the last step also deletes the now-empty route, so the menu
							// holds no route.
							if (liEtapes.Count == 0)
							{
								await TourneeService.DeleteByIDAsync(Tournee.ID);
								Tournee = null;
							}
						}
					}
					// Uses the local list, so after the route is deleted above the count is zero
					// and the flag stays false.
					SaisieDechargementAutorisee = liEtapes.Where(e => e.Type == TypeEtape.Chargement).Count() > 0;
				}
			}

			ConsultationTourneePrevisionnelleAutorisee = (await liTournees).Count > 0;
		}

		/// <summary>
		/// Allait à la page precedente
		/// </summary>
		protected override void AllerPagePrecedente()
		{
			// Going back returns to the driver home page, handing over the current route, possibly
			// null.
			NavigationService.Navigate(typeof(IHomeChauffeurView), false, Tournee, typeof(IMenuPrincipalChauffeurView));
		}

		#endregion
	}
}
