/*
 * Drives the BonEnlevement step where the lot comment and photo are entered. On view open it loads
 * the contremarques, takes the characters they need away from the comment's allowed length, wraps
 * the stored comment in a validated text input, and loads the stored photo. Any change to the
 * comment marks the screen as modified, and validity changes enable or disable "Suivant" through
 * SaisieValide. Before saving, the comment and photo are written back into BonEnlevement.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight;
using Valderel.Core.BusinessObject;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Demat.ViewModel.ViewModels.Eleveur
{
	public class CommentaireLotViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
	{
		private ValidationSaisieTexte _commentaire;
		private byte[] _photo;

		public int NumeroEtapeBEAbattoir
		{
			get
			{
				// The step number depends on the profile: 10 for a driver, 11 otherwise.
				return ProfilChauffeur ? 10 : 11;
			}
		}

		public int NumeroEtapeBETransfert { get; } = 10;

		public ValidationSaisieTexte Commentaire
		{
			get { return _commentaire; }
			set
			{
				Set(ref _commentaire, value);
			}
		}

		public byte[] Photo
		{
			get { return _photo; }
			// Marks the screen as modified only when the stored value actually changes.
			set { if (Set(ref _photo, value)) _modifie = true; }
		}

		public override async void OnViewOpened(IView view)
		{
			base.OnViewOpened(view);

			// Le bouton "Suivant" est initialement désactivé.
			SaisieValide = false;

			// An unloading site ID starting with "99" switches the step numbering to the Transfert
			// type.
			if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
				UpdateNumeroEtape(TypeBonEnlevement.Transfert, hasCert: true);

			IList<IContremarque> lContremarques = await ContremarqueService.FindByIDBonEnlevementAsync(BonEnlevement.ID);
			int nbCaracteresContremarque = 0;
			// Each contremarque takes the length of its Nombre digits plus its Tatouage plus 2, on
			// top of a fixed 16. For example, (5, "AB12") and (12, "XYZ") give 16+7+7 = 30. With
			// no contremarques nothing is reserved.
			if (lContremarques.Count > 0)
			{
				nbCaracteresContremarque = 16;
				foreach (var lContremarque in lContremarques)
					nbCaracteresContremarque += (lContremarque.Nombre.ToString().Length + lContremarque.Tatouage.Length + 2);
			}

			Commentaire = new ValidationSaisieTexte
			{
				ValeurSaisie = string.IsNullOrWhiteSpace(BonEnlevement.CommentaireLot) ? string.Empty : BonEnlevement.CommentaireLot,
				MaxLength = Demat.Business.WebService.WebServiceBonEnlevementResource.CommentaireMaxLength - nbCaracteresContremarque,
				EstObligatoire = false
			};
			Commentaire.PropertyChanged += OnCommentairePropertyChanged;
			// When contremarques use up the whole allowed length, the MaxLength error gets a
			// dedicated message.
			if (Commentaire.MaxLength <= 0)
				Commentaire.ModifierMessageErreur("MaxLength", Resources.MaxLengthCommentaireNegatif);
			Commentaire.ValiderValeurSaisie();

			Photo = BonEnlevement.PhotoLot;

			ControlerValiditeSaisie();

			// Loading the comment and photo above sets the flag, so it is cleared here so that
			// only later user edits count.
			_modifie = false;
		}

		private void ControlerValiditeSaisie()
		{
			SaisieValide = !Commentaire.ValeurInvalide;
		}

		protected override void AllerPagePrecedente()
		{
			if (ProfilChauffeur)
				NavigationService.Navigate(typeof(IInfoQualiteView), false, SiteChargement, BonEnlevement);
			else
				NavigationService.Navigate(typeof(ITransportView), false, SiteChargement, BonEnlevement);
		}

		protected override void AllerPageSuivanteAsync()
		{
			NavigationService.Navigate(typeof(IRecapitulatifView), false, SiteChargement, BonEnlevement);
		}

		protected override void AvantEnregistrementBonEnlevement()
		{
			BonEnlevement.CommentaireLot = (string)Commentaire.ValeurSaisie;
			BonEnlevement.PhotoLot = Photo;
		}

		private void OnCommentairePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_modifie = true;

			// Every property change marks the screen modified, but validity is recomputed only
			// when ValeurInvalide changes.
			if (e.PropertyName == "ValeurInvalide")
				ControlerValiditeSaisie();
		}
	}
}
