using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Demat.ViewModel;
using Demat.Business;
using Demat.Common.Enums;
using Valderel.Core.Forms.DependencyServices.InterfaceDependency;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Valderel.Core.Forms;
using Demat.View.Services;
using Demat.Common.DomainOjects;

namespace Demat.View
{
    public partial class App : ValderelApplication
    {

        async void Initialize()
        {
            this.InitializeComponent();

            InitAppCenter();
            
            // Default data must be in place before the start page is chosen, since the pages built
            // next read it.
            await DefaultData.CheckDefaultDataAsync();

            // si un identifiant est enregister on affiche le Xamarin form principal. 
            if (!string.IsNullOrEmpty(Parametre.Identifiant))
            {
                // The main menu is wrapped in a NavigationPage so it can push further pages; the
                // login page is not wrapped.
                MainPage = new NavigationPage(new MenuPrincipalPage());                                                                             
            }
            else
            {
                // si pas d'identifiant enregistré on affiche la page de connexion. 
                MainPage = new LoginPage();                                      
            }
        }

        protected override void OnStart()
        {
            // List of things which should be done during start
        }

        /// <summary>
        /// async void: the platform does not wait for this export, so it may not finish before the
        /// process is suspended.
        /// </summary>
        protected override async void OnSleep()
        {
            // List of things which should be done if user tries to quit the application
            await ExportService.ExportBonEnlevementEnCoursAsync();
        }

        protected override void OnResume()
        {
            // List of things which should be done if app goes from background to the foreground
        }
    }
}
