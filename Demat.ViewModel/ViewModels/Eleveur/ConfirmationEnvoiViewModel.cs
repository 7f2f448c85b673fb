/*
 * Sends the BonEnlevement through the web service as soon as the view opens and shows the progress
 * and the outcome. Envoye holds three states. Null means no outcome, true means sent, and false
 * means the content was rejected as invalid. Whatever the result, the finally block saves locally.
 * AvantEnregistrementBonEnlevement turns the outcome into the BonEnlevement state.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using static Demat.Business.WebService.WebServices;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System;

namespace Demat.ViewModel.ViewModels.Eleveur
{
	public class ConfirmationEnvoiViewModel : DematEleveurViewModelBase
	{
		private bool _envoiEnCours;
		private bool? _envoye;
		private DateTime _dateHeureEnvoi;

		public bool EnvoiEnCours {
			get { return _envoiEnCours; }
			set { Set(ref _envoiEnCours, value); }
		}

		public bool? Envoye {
			get { return _envoye; }
			set { Set(ref _envoye, value); }
		}

		public DateTime DateHeureEnvoi {
			get { return _dateHeureEnvoi; }
			set { Set(ref _dateHeureEnvoi, value); }
		}

		public ConfirmationEnvoiViewModel()
		{
			// The send result is passed to the home view only when it is known.
			AccueilCommand = new RelayCommand(() => {
				if (Envoye.HasValue)
					NavigationService.Navigate(typeof(IHomeSiteView), false, SiteChargement, Envoye);
				else
					NavigationService.Navigate(typeof(IHomeSiteView), false, SiteChargement);
			});
		}

		public override async void OnViewOpened(IView view)
		{
			base.OnViewOpened(view);

			// Clears any earlier outcome before a new attempt.
			Envoye = null;
			EnvoiEnCours = true;

			try
			{
				try
				{
					// The stored site password is decrypted only for this call.
					Envoye = await BonEnlevementWebService.EnregistrerAsync(BonEnlevement, SiteChargement.IDM, CryptographyUtils.Decrypt(SiteChargement.Password), this);
					DateHeureEnvoi = DateTime.Now;
					await BonEnlevementService.GetAsync();
				}
				catch (WebServiceException ex)
				{
					// Pour ce type d'erreur, on indique l'échec de l'envoi.
					if (ex.TypeErreur == TypeErreurWebService.ContenuInvalide)
						Envoye = false;

					// On affiche ensuite un message d'erreur.
					await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
				}
			}
			finally
			{
				// The save runs after success and after a caught failure alike. It is followed by
				// starting the background service only for a rejected send.
				await EnregistrerAsync();
				EnvoiEnCours = false;

				if (Envoye.HasValue && !Envoye.Value)
					BackgroundService.Start();
			}
		}

		protected override void AvantEnregistrementBonEnlevement()
		{
			// A null outcome leaves Etat unchanged. True records the send time, and false puts the
			// BonEnlevement back to waiting for sending.
			if (Envoye.HasValue)
			{
				if (Envoye.Value)
				{
					BonEnlevement.Etat = EtatBonEnlevement.Envoye;
					BonEnlevement.DateEnvoi = DateHeureEnvoi;
				}
				else
					BonEnlevement.Etat = EtatBonEnlevement.EnAttenteEnvoi;
			}
		}
	}
}
