namespace Demat.View.Views.Transporteur.Commun
{
    using System;
    using Valderel.Core.Forms.Navigation;
    using Controls;
    using Business.BusinessObject.Interface;
    using ViewModel.ViewModels.Transporteur.Commun;
    using ViewModel;

    [Navigation(NavigationType.Modal)]
    public partial class ConfirmationEnvoiEtapePage : IConfirmationEnvoiEtapeView
    {
        /// <summary>
        /// Contrucuteur d'une Page Confirmation de l'envoi d'une étapes
        /// </summary>
        /// <param name="tournee">Tournee de l'étape</param>
        /// <param name="etape">Etape à valider </param>
        /// <param name="typeVueSuivante">Type de la vue suivante</param>
        /// <param name="parametresVueSuivante">Paramètres de la vue suivante</param>
        public ConfirmationEnvoiEtapePage(ITournee tournee, IEtape etape, Type typeVueSuivante = null, object[] parametresVueSuivante = null)
        {
            // Must run before Initialize: the BindingContext comes from the XAML binding to the
            // ViewModelLocator, and without it the view model cast yields null and nothing is set.
            InitializeComponent();
            Initialize(tournee, etape, null, null, typeVueSuivante, parametresVueSuivante);
        }

        /// <summary>
        /// Contrucuteur d'une Page Confirmation de l'envoi d'une étapes
        /// </summary>
        /// <param name="tournee">Tournee de l'étape</param>
        /// <param name="etape">Etape à valider </param>
        /// <param name="etatBonEnlevementFinal">Etat du Bon d'enlèvement lors de la fin de transport</param>
        /// <param name="typeVuePrecedente">Type de la vue précédente</param>
        /// <param name="typeVueSuivante">Type de la vue suivante</param>
        /// <param name="parametresVueSuivante">Paramètres de la vue suivante</param>
        public ConfirmationEnvoiEtapePage(ITournee tournee, IEtape etape, EtatBonEnlevement? etatBonEnlevementFinal = null, Type typeVuePrecedente = null, Type typeVueSuivante = null, object[] parametresVueSuivante = null)
        {
            InitializeComponent();
            Initialize(tournee, etape, etatBonEnlevementFinal, typeVuePrecedente, typeVueSuivante, parametresVueSuivante);
        }

        /// <summary>
        /// Initialisation de la page
        /// </summary>
        /// <param name="tournee">Tournee de l'étape</param>
        /// <param name="etape">Etape à valider </param>
        /// <param name="etatBonEnlevementFinal">Etat du Bon d'enlèvement lors de la fin de transport</param>
        /// <param name="typeVuePrecedente">Type de la vue précédente</param>
        /// <param name="typeVueSuivante">Type de la vue suivante</param>
        /// <param name="parametresVueSuivante">Paramètres de la vue suivante</param>
        void Initialize(ITournee tournee, IEtape etape, EtatBonEnlevement? etatBonEnlevementFinal, Type typeVuePrecedente, Type typeVueSuivante, object[] parametresVueSuivante)
        {
            // Context de la page
            ConfirmationEnvoiEtapeViewModel viewmodel = BindingContext as ConfirmationEnvoiEtapeViewModel;

            // Initialisation de l'étape
            if (viewmodel != null)
            {
                // ReSharper disable once PossibleNullReferenceException
                viewmodel.Tournee = tournee;

                // ReSharper disable once PossibleNullReferenceException
                viewmodel.Etape = etape;

                // Written even when null, so any earlier value on the view model is replaced.
                viewmodel.EtatBonEnlevementFinal = etatBonEnlevementFinal;

                // The previous view type is only written when given, so otherwise the view model
                // keeps whatever value it already holds.
                if (typeVuePrecedente != null)
                {
                    viewmodel.TypeVuePrecedente = typeVuePrecedente;
                }

                // With no next view given, Continue leads to the round review.
                viewmodel.TypeVueSuivante = typeVueSuivante ?? typeof(IConsultationValidationTourneeView);
                // Default parameters are the round and the previous view type, which may be null
                // when none was given.
                viewmodel.ParametresVueSuivante = parametresVueSuivante ?? new object[] { tournee, typeVuePrecedente };
            }
        }
    }
}
