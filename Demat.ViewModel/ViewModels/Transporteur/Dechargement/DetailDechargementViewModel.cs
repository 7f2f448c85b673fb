/*
 * View model for a driver's unloading-detail screen for one stop of a tour. OnViewOpened sets the
 * step number, loads the pickup slips tied to the stop, decides whether the driver may enter the
 * unloading date, and copies the stored stop values into bindable properties. Setters and the
 * comment handler mark the screen as changed and recompute SaisieValide. Before the stop is saved,
 * AvantEnregistrementEtapeAsync checks the driver's date against each slip, updates the tour state
 * and writes the values back to the stop. Navigation forward depends on whether the truck is
 * empty.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.ViewModel.ValidationSaisie;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.ViewModel.ViewModels.Transporteur.Dechargement
{
    public class DetailDechargementViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
		public int NumeroEtapeChargement { get; }
		public int NumeroEtapeDechargement { get; set; }

		/// <summary>
		/// Filled in OnViewOpened and read by the date checks before saving.
		/// </summary>
		private IList<IBonEnlevement> bons;

		/// <summary>
		/// Null means the driver has not yet answered, and ControlerValiditeSaisie treats that as
		/// invalid input.
		/// </summary>
		private bool? _camionVide = null;
		public bool? CamionVide
		{
			get { return _camionVide; }
			set
			{
				// Set returns true only when the value changes, so assigning the same value leaves
				// the change flag as it was.
				if (Set(ref _camionVide, value))
				{
					ControlerValiditeSaisie();
					_modifie = true;
				}
			}
		}

		/// <summary>
		/// Only ever becomes true at breeding sites; see OnViewOpened.
		/// </summary>
		private bool? _autorisationSaisieDateDch = null;
		public bool? AutorisationSaisieDateDch
		{
			get { return _autorisationSaisieDateDch; }
			set { Set(ref _autorisationSaisieDateDch, value); }
		}

		private ValidationSaisieTexte _commentaire;
		public ValidationSaisieTexte Commentaire
		{
			get { return _commentaire; }
			set { Set(ref _commentaire, value); }
		}

		private bool _commentaireSupprimable;
		public bool CommentaireSupprimable
		{
			get { return _commentaireSupprimable; }
			set { Set(ref _commentaireSupprimable, value); }
		}

		private byte[] _photo;
		public byte[] Photo
		{
			get { return _photo; }
			set
			{
				if (Set(ref _photo, value))
				{
					_modifie = true;
				}
			}
		}

		private DateTime? _dateHeureChauffeur;
		public DateTime? DateHeureChauffeur
		{
			get { return _dateHeureChauffeur; }
			set { Set(ref _dateHeureChauffeur, value); }
		}

		public ICommand SupprimerCommentaireCommand { get; private set; }

		public DetailDechargementViewModel()
		{
			AutorisationSaisieDateDch = false;
			SupprimerCommentaireCommand = new RelayCommand(async () =>
			{
				// The comment is cleared only when the driver answers Yes.
				if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionCommentaire, Resources.DemandeConfirmation) == QuestionResult.Yes)
				{
					Commentaire.ValeurSaisie = string.Empty;
				}
			});
		}

		public override async void OnViewOpened(IView view)
		{
			base.OnViewOpened(view);

			// Reset on every opening so the permission from an earlier stop is not kept.
			AutorisationSaisieDateDch = false;

			// Breeding sites use step number 5, all other sites use step 3.
			if (Etape.TypeSite == TypeSite.Elevage)
			{
				NumeroEtapeDechargement = 5;
			}
			else
			{
				NumeroEtapeDechargement = 3;
			}

			UpdateNumeroEtape(null);

			// Keeps the entry invalid while the slips are still loading.
			SaisieValide = false;
			bons = await BusinessServices.BonEnlevementService.FindByIDEtapeDechargementAsync(Etape.ID);

			if (Etape.TypeSite == TypeSite.Elevage)
			{
				// The loop does not stop early, and no later slip sets the flag back to false.
				// With two slips, one without an operator and one whose group has
				// SaisieDchChauffeur 1, the flag ends up true.
				foreach (IBonEnlevement bon in bons)
				{
					if (bon.IDOperateurTransport != null)
					{
						if (BusinessServices.GroupementService.GetByID((int)(bon.IDOperateurTransport)).SaisieDchChauffeur == 1)
						{
							AutorisationSaisieDateDch = true;
						}
					}
				}
				// The stop's own setting is checked only when no group has granted the permission.
				if (AutorisationSaisieDateDch != true)
				{
					if (Etape.SaisieDchChauffeur == 1)
					{
						AutorisationSaisieDateDch = true;
					}
				}
			}
			INombreService nombreService = BusinessServices.NombreService;
			nombreService.FindByIdTourneeAsync(Tournee.ID);

			Commentaire = new ValidationSaisieTexte
			{
				MaxLength = 200,
				EstObligatoire = false,
				ValeurSaisie = string.IsNullOrWhiteSpace(Etape.Commentaire) ? string.Empty : Etape.Commentaire
			};
			// Subscribed after the initial text is set, so loading the stored comment does not
			// raise this handler.
			Commentaire.FieldValueChanged += OnCommentaireChanged;
			MajCommentaireSupprimable();

			// These setters can set _modifie, which is why it is cleared again at the end.
			CamionVide = Etape.CamionVideApres;
			Photo = Etape.Photo;
			DateHeureChauffeur = Etape.DateHeureEtape;

			ControlerValiditeSaisie();

			// Values loaded from the stop count as unmodified.
			_modifie = false;
		}

		public void SetSignatureToCurrentsEtapeAsync(byte[] signature)
		{
			Etape.SignatureDestinataire = signature;
			BusinessServices.EtapeService.SaveAsync(Etape);
		}

		public void SetDateHeureEtapeAsync(DateTime? dateTime)
		{
			DateHeureChauffeur = dateTime;
			BusinessServices.EtapeService.SaveAsync(Etape);
		}
		private void ControlerValiditeSaisie()
		{
			// Valid only when the comment passes its own checks and the empty-truck question has
			// an answer.
			SaisieValide = !Commentaire.ValeurInvalide && CamionVide != null;
		}
		private void MajCommentaireSupprimable()
		{
			// A comment made only of whitespace is treated as empty.
			CommentaireSupprimable = !string.IsNullOrWhiteSpace((string)Commentaire.ValeurSaisie);
		}

		protected override void AllerPagePrecedente()
		{
			// An abattoir stop with a grouping or an independent breeder goes back to the driver's
			// unloading-information screen. Every other stop goes back to the animals screen.
			if (Etape.TypeSite == TypeSite.Abattoir)
			{
				if (Etape.IDGroupement != null || Etape.ElevageIndependant == true)
				{
					NavigationService.Navigate(typeof(IInformationsDechargementParChauffeurView), false, Tournee, Etape);
					return;
				}
			}

			NavigationService.Navigate(typeof(IAnimauxDechargementView), false, Tournee, Etape);
		}

		protected override void AllerPageSuivanteAsync()
		{
			// A truck that is not empty leads to the confirmation screen with the main menu and
			// the tour. An empty truck leads to it with the Charge state and this detail view.
			if (!CamionVide.Value)
			{
				NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView),
									false,
									Tournee,
									Etape,
									typeof(IMenuPrincipalChauffeurView),
									new object[] { Tournee });
			}
			else
			{
				NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView), false, Tournee, Etape, EtatBonEnlevement.Charge, typeof(IDetailDechargementView), null, null);
			}
		}

		private void CalculerAnimauxMorts(IList<INombre> nombres)
		{
		}

		/// <summary>
		/// Runs before the stop is saved, and a false result stops the save. The date checks come
		/// first, so on a rejected date the tour and the stop fields are left unchanged.
		/// </summary>
		protected override async Task<bool> AvantEnregistrementEtapeAsync()
		{
			if (DateHeureChauffeur != null)
			{
				// Example: a slip picked up on a Monday at 08:00 rejects a Sunday unloading date.
				// It also rejects a date on the following Tuesday at 09:00, because that is more
				// than 7 days later.
				foreach (IBonEnlevement bon in bons)
				{
					if (bon.DateHeureEnlevement > DateHeureChauffeur)
					{
						await MessageService.Instance.DisplayMessageAsync("Impossible d'insérer une date de déchargement inférieure à la date de chargement");
						return false;
					}
					// A slip without a pickup time (entered by the driver alone) passes both checks.
					if (DateHeureChauffeur > bon.DateHeureEnlevement?.AddDays(7))
					{
						await MessageService.Instance.DisplayMessageAsync("Impossible d'insérer une date de déchargement supérieure d'une semaine à la date de chargement" + "\nDate de chargement : " + bon.DateHeureEnlevement + "\nDate de déchargement : " + DateHeureChauffeur);
						return false;
					}
				}
			}

			// An empty truck puts the tour into awaiting-validation state, and otherwise it stays
			// in progress. The tour is saved before the stop fields below are set.
			Tournee.Etat = CamionVide.Value == true ? EtatTournee.EnAttenteValidation : EtatTournee.EnCours;
			await BusinessServices.TourneeService.SaveAsync(Tournee);

			if (DateHeureChauffeur != null)
			{
				// The stop's stored time is replaced only when the driver supplied a date.
				Etape.DateHeureEtape = (DateTime)DateHeureChauffeur;
			}
			
			Etape.Etat = EtatEtape.Termine;
			// At unloading the truck is never recorded as empty beforehand.
			Etape.CamionVideAvant = false;
			Etape.CamionVideApres = CamionVide;
			// Whitespace-only comments are stored as an empty string.
			Etape.Commentaire = string.IsNullOrWhiteSpace((string)Commentaire.ValeurSaisie) ? string.Empty : (string)Commentaire.ValeurSaisie;
			Etape.Photo = Photo;

			return true;
		}

		/// <summary>
		/// Any edit to the comment marks the screen as changed and refreshes both the delete button
		/// and validity.
		/// </summary>
		private void OnCommentaireChanged(object sender, FieldValueChangedEventArgs e)
		{
			_modifie = true;
			MajCommentaireSupprimable();
			ControlerValiditeSaisie();
		}
	}
}
