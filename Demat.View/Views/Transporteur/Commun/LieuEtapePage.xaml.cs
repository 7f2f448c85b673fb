/*
 * A modal page that passes a tour, an optional stage or truck, a stage type and an optional
 * previous-view type to its bound view model. All three constructors go through one setup method,
 * and ending an edit through the navigation interface is handed to the base page.
 */
using System;
using System.Threading.Tasks;
using Demat.View.Controls;
using Valderel.Core.Forms.Navigation;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.View.Views.Transporteur.Commun
{
    [Navigation(NavigationType.Modal)]
    public partial class LieuEtapePage : DematChauffeurContentPage, Demat.ViewModel.ILieuEtapeView, Valderel.Core.Navigation.IView
    {
        /// <summary>
        /// Used before any stage exists, so the caller gives the truck and the stage type directly.
        /// </summary>
        public LieuEtapePage(ITournee tournee, ICamion camion, TypeEtape typeEtape, Type typeVuePrecedente)
        {
            Initialize(tournee, null, camion, typeEtape, typeVuePrecedente);
        }

        /// <summary>
        /// The stage type is read from etape, so etape must not be null.
        /// </summary>
        public LieuEtapePage(ITournee tournee, IEtape etape, Type typeVuePrecedente)
        {
            Initialize(tournee, etape, null, etape.Type, typeVuePrecedente);
        }

        public LieuEtapePage(ITournee tournee, IEtape etape)
        {
            Initialize(tournee, etape, null, etape.Type, null);
        }

        private void Initialize(ITournee tournee, IEtape etape, ICamion camion, TypeEtape typeEtape, Type typeVuePrecedente)
        {
            InitializeComponent();

            // If the binding context is not a LieuEtapeViewModel, every argument is dropped.
            var _viewModel = (this.BindingContext as LieuEtapeViewModel);
            if (_viewModel != null)
            {
                _viewModel.Tournee = tournee;
                _viewModel.Etape = etape;
                _viewModel.TypeEtape = typeEtape;
                // A null truck or previous-view type leaves the view model's current value in
                // place.
                if (camion != null)
                {
                    _viewModel.Camion = camion;
                }
                if (typeVuePrecedente != null)
                {
                    _viewModel.TypeVuePrecedente = typeVuePrecedente;
                }
            }
        }

        /// <summary>
        /// Explicit implementation, so this runs only when called through the navigation interface.
        /// </summary>
        Task Valderel.Core.Navigation.IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
