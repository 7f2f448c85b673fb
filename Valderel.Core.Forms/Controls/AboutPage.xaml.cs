using System;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Async;
using Valderel.Core.Exceptions;
using Valderel.Core.Forms.Extensions;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valderel.Core.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ValderelContentPage
    {
        public AboutPage()
        {
            // Must run before anything else here, since RootControl and the buttons used below
            // exist only after the XAML is loaded.
            InitializeComponent();

            // Création object de récupération d'informations sur les tâches asynchrones en arrière-plan.
            AsyncTaskCaller = new GenericAsyncTaskCaller();

            // Création du DataContext.
            BindingContext = AsyncTaskCaller;

            // Récupération des informations de l'application.
            var assembly = Application.Current.GetType().GetTypeInfo().Assembly;
            // Parsing the full name is how the version number is obtained for display.
            var assemblyName = new AssemblyName(assembly.FullName);

            RootControl.BindingContext = new
            {
                NomApplication = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title,
                NomEditeur = assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company,
                Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright,
                Version = assemblyName.Version.ToString()
            };

            // Ajout des événements.
            BtnTestLogErreur.Clicked += OnBtnTestLogErreur;
            BtnEnvoiDonneesEnAttente.Clicked += OnEnvoiDonneesEnAttenteClicked;
            BtnRechercherMaj.Clicked += OnBtnRechercherMajClicked;
        }

        #region Gestionnaires d'événements.

        private async void OnBtnRechercherMajClicked(object sender, EventArgs e)
        {
            // Passing the shared caller lets the update check register its own background work
            // with the page.
            await AppUpdateService.Instance.CheckForUpdateAsync(AsyncTaskCaller);
        }

        private async void OnBtnTestLogErreur(object sender, EventArgs e)
        {
            var result = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, FormsResources.AvertissementTestLogErreur);
            // Only an OK answer throws, and the exception leaves this async void handler
            // unhandled, so it surfaces on the UI synchronization context rather than being caught
            // here.
            if (result == QuestionResult.OK)
                throw new Exception(FormsResources.TexteExceptionTest);
        }

        private async void OnEnvoiDonneesEnAttenteClicked(object sender, EventArgs e)
        {
            var envoi = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, FormsResources.AvertissementEnvoiDonneesEnAttente);
            // Any answer other than OK leaves without touching the back button or starting any
            // task.
            if (envoi != QuestionResult.OK)
                return;

            try
            {
                // On rend le bouton "Back" non cliquable afin d'éviter les comportements trop anormaux si l'utilisateur quitte la page.
                NavigationPage.SetHasBackButton(this, false);

                var asyncTask = new GenericAsyncTask(GenericAsyncTaskType.Task, true);
                try
                {
                    // The task is registered before the six-second wait, so the busy state covers
                    // both the delay and the send.
                    AsyncTaskCaller.RegisterAsyncTask(asyncTask);
                    await Task.Delay(6000);

                    // Envoi des données en attentes.
                    await ExceptionLoggerService.Instance.SendPendingDataAsync();
                }
                finally
                {
                    // Running in finally means the task is unregistered and the back button
                    // restored even when the send fails. The outer catch then shows the error.
                    AsyncTaskCaller.UnregisterAsyncTask(asyncTask);

                    // On rend le bouton "Back" à son état normal.
                    NavigationPage.SetHasBackButton(this, true);
                }
            }
            catch (Exception ex)
            {
                // Affichage du message d'erreur.
                await MessageService.Instance.DisplayErrorMessageAsync(ex);
            }
        }

        #endregion
        #region Propriétés.

        /// <summary>
        /// Get-only and assigned once in the constructor, so the page and all handlers share the
        /// same instance.
        /// </summary>
        private IAsyncTaskCaller AsyncTaskCaller { get; }

        #endregion
        
    }
}
