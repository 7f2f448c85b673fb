/*
 * Builds the page from its XAML, then passes the constructor's site and bon to the
 * DemarcheQualiteViewModel held in its BindingContext.
 */
using System.Diagnostics;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Xamarin.Forms;
using Valderel.Core.Forms.Navigation;
using Demat.ViewModel;

namespace Demat.View.Views.Eleveur
{
	[Navigation(NavigationType.Debug)]
	public partial class DemarcheQualitePage : DematEleveurContentPage, IDemarcheQualiteView
	{
		public DemarcheQualitePage(ISiteChargement site, IBonEnlevement bon)
		{
			InitializeComponent ();
		    
		    // BindingContext is read only after InitializeComponent has loaded the XAML. If it is
		    // null or not a DemarcheQualiteViewModel, site and bon are not stored anywhere.
		    var avm = BindingContext as DemarcheQualiteViewModel;
		    if (avm != null)
		    {
                avm.SiteChargement = site;
                avm.BonEnlevement = bon;
            }     
			
		}
	}
}
