/*
 * Sets up a root-navigation driver page for a tour and one of its stages. Both constructors call
 * Initialize, which builds the XAML content and then copies the tour, stage and stage type into
 * the view model held in BindingContext.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.Business.BusinessObject;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Forms.Navigation;

namespace Demat.View.Views.Transporteur.Chargement
{
    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.Root)]
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class OperateurTransportPage : DematChauffeurContentPage, IOperateurTransportView
    {
        public OperateurTransportPage (ITournee tournee, IEtape etape)
        {
            // Takes the type from the stage itself, so etape must not be null here.
            Initialize(tournee, etape, etape.Type  , null);
        }
        /// <summary>
        /// Lets the caller give a stage type that differs from etape.Type.
        /// </summary>
        public OperateurTransportPage(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            Initialize(tournee, etape, typeEtape, null);
        }
        private void Initialize(ITournee tournee, IEtape etape, TypeEtape typeEtape, Type typeVuePrecedente)
        {
            InitializeComponent();

            OperateurTransportViewModel viewModel = this.BindingContext as OperateurTransportViewModel;

            // If BindingContext is missing or of another type, the arguments are silently dropped.
            if (viewModel != null)
            {
                viewModel.Tournee = tournee;
                viewModel.Etape = etape;
                viewModel.TypeEtape = typeEtape;
            }
        }
    }
}
