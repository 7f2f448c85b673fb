using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Environment = System.Environment;
using Application = Xamarin.Forms.Application;
using AndroidHost;
using Demat.Business.BusinessService;
using Demat.Business.Dao;
using Demat.Droid;
using DematServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Services;
using Valderel.Core.Async;
using Valderel.Core.Dao;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Demat.Tests
{
    /// <summary>
    /// L'application démarrée comme par le lanceur, face au serveur démarré par les tests : pages pilotées comme au doigt.
    /// </summary>
    public static class Appli
    {
        private static WebApplication _serveur;
        private static MainActivity _activite;

        /// <summary>Données de l'appareil dans un dossier propre au processus (sauf DEMAT_DATA déjà posé).</summary>
        [ModuleInitializer]
        internal static void DossierDeDonnees()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEMAT_DATA")))
                Environment.SetEnvironmentVariable("DEMAT_DATA", Path.Combine(Path.GetTempPath(), "demat-tests-" + Environment.ProcessId));
        }

        /// <summary>Démarre le serveur une fois par processus et y pointe l'application (DEMAT_SERVER).</summary>
        public static async Task<WebApplication> ServeurAsync()
        {
            if (_serveur == null)
            {
                var serveur = ServeurDemat.Creer(new[] { "--urls", "http://127.0.0.1:0" });
                await serveur.StartAsync();
                _serveur = serveur;
            }
            Environment.SetEnvironmentVariable("DEMAT_SERVER", _serveur.Urls.First());
            Demat.Business.WebService.WebServiceBaseResource.UrlServeur = _serveur.Urls.First() + "/";
            return _serveur;
        }

        /// <summary>État du serveur (verrouiller dessus pour le lire).</summary>
        public static Donnees Serveur => _serveur.Services.GetRequiredService<Donnees>();

        /// <summary>
        /// Nouveau démarrage sur un appareil vidé (réglages et base) ; avec des identifiants, connexion par ConnexionPage
        /// jusqu'à HomePage. Rend la page à l'écran.
        /// </summary>
        public static async Task<Page> DemarrerAsync(string identifiant = null, string motDePasse = null)
        {
            await ServeurAsync();
            if (_activite == null)
                _activite = Launcher.Start();
            await SurUiAsync(() => PopupNavigation.Instance.PopAllAsync(false));
            AlertDialog.Answers.Clear();
            // Le travail du démarrage précédent (création de la base, lectures des pages et synchronisation qu'elles lancent)
            // se termine avant que la base soit effacée sous lui (l'appareil ne l'efface pas pendant qu'il tourne).
            var sync = (IAsyncTask)BusinessServices.SyncService;
            SQLite.SQLiteConnectionWithLock connexion;
            do
            {
                await AttendreAsync(() => !sync.IsBusy);
                connexion = await AttendreReposAsync();
            } while (sync.IsBusy);
            using (connexion.Lock())
                DataService.Instance.DropDatabase();
            await new DbStructureUpdater().CheckDatabaseAsync();
            _activite = Launcher.Start();
            var page = await SurUiAsync(() => PageAffichee);
            if (identifiant == null)
                return page;
            await SaisirAsync(page, "entry_identifiant", identifiant);
            await SaisirAsync(page, "entry_motPasse", motDePasse);
            await CliquerAsync(page, "button_connexion");
            // L'accueil se montre une fois sa synchronisation faite (ses tuiles sont cachées jusque-là).
            var accueil = await AttendrePageAsync<Demat.View.Views.HomePage>();
            await AttendreAsync(() => ((Demat.ViewModel.ViewModels.HomeViewModel)accueil.BindingContext).IsViewVisible);
            return accueil;
        }

        /// <summary>Attend l'application au repos : aucune requête SQLite depuis une demi-seconde ; rend la connexion.</summary>
        public static async Task<SQLite.SQLiteConnectionWithLock> AttendreReposAsync()
        {
            var connexion = new SQLite.SQLiteAsyncConnection(Android.App.Application.Context.GetDatabasePath("ApplicationDb").AbsolutePath, false).GetConnection();
            var derniere = DateTime.UtcNow;
            connexion.Tracer = _ => derniere = DateTime.UtcNow;
            connexion.Trace = true;
            while (DateTime.UtcNow - derniere < TimeSpan.FromMilliseconds(500))
                await Task.Delay(100);
            return connexion;
        }

        /// <summary>Page du dessus : popup, sinon modale, sinon haut de la navigation.</summary>
        public static Page PageAffichee
        {
            get
            {
                var principale = Application.Current?.MainPage;
                return (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? principale?.Navigation.ModalStack.LastOrDefault()
                    ?? (principale as NavigationPage)?.CurrentPage ?? principale;
            }
        }

        /// <summary>Une page Valderel n'est à l'écran qu'attachée à la fenêtre, son vue-modèle prévenu de l'ouverture.</summary>
        public static bool Ouverte(Page page) => (page as Valderel.Core.Forms.Interfaces.IValderelPage)?.PageVisible != false;

        /// <summary>Vrai si un Label visible (et tous ses parents visibles) montre ce texte.</summary>
        public static bool Affiche(Element racine, string texte) => Descendants(racine).OfType<Label>().Any(l => l.Text == texte
            && Enumerable.Repeat<Element>(l, 1).Concat(Parents(l)).OfType<VisualElement>().All(v => v.IsVisible));

        private static IEnumerable<Element> Parents(Element e)
        {
            for (var p = e.Parent; p != null; p = p.Parent)
                yield return p;
        }

        /// <summary>Attend que la page du dessus soit de type T, à l'écran (ouverte pour son vue-modèle).</summary>
        public static async Task<T> AttendrePageAsync<T>(int ms = 15000) where T : Page
        {
            T page = null;
            await AttendreAsync(() => (page = PageAffichee as T) != null && Ouverte(page), ms, "page " + typeof(T).Name);
            return page;
        }

        /// <summary>Attend qu'une condition, lue sur le fil principal, devienne vraie.</summary>
        public static async Task AttendreAsync(Func<bool> condition, int ms = 15000, string quoi = "la condition")
        {
            var fin = DateTime.UtcNow.AddMilliseconds(ms);
            while (!await SurUiAsync(condition))
            {
                if (DateTime.UtcNow > fin)
                    throw new TimeoutException($"Attente de {quoi} ; à l'écran : {PageAffichee?.GetType().Name}");
                await Task.Delay(50);
            }
        }

        public static Task SurUiAsync(Action a) => SurUiAsync<object>(() => { a(); return null; });

        public static Task SurUiAsync(Func<Task> f) => SurUiAsync<Task>(f).Unwrap();

        /// <summary>Exécute sur la boucle du fil principal et rend le résultat.</summary>
        public static Task<T> SurUiAsync<T>(Func<T> f)
        {
            var fait = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Handler(Looper.MainLooper).Post(() =>
            {
                try { fait.SetResult(f()); }
                catch (Exception e) { fait.SetException(e); }
            });
            return fait.Task;
        }

        /// <summary>Tape un texte dans l'Entry (ou Editor) nommé (x:Name, AutomationId ou Placeholder).</summary>
        public static async Task SaisirAsync(Page p, string nomEntry, string texte)
        {
            var entree = await TrouverAsync<InputView>(p, nomEntry);
            await SurUiAsync(() => { entree.Text = texte; });
        }

        /// <summary>Appuie sur le bouton nommé (x:Name, AutomationId ou texte), ou touche la vue nommée.</summary>
        public static async Task CliquerAsync(Page p, string nomBouton)
        {
            var vue = await TrouverAsync<Xamarin.Forms.View>(p, nomBouton);
            await SurUiAsync(() => Toucher(vue));
        }

        private static void Toucher(Xamarin.Forms.View vue)
        {
            if (vue is Button bouton)
                bouton.SendClicked();
            else
            {
                // La touche va à la première vue, elle ou un parent, qui a une reconnaissance de touche.
                while (!vue.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && vue.Parent is Xamarin.Forms.View parent)
                    vue = parent;
                foreach (var tap in vue.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(vue);
            }
        }

        /// <summary>Touche retour d'Android : la popup, sinon la modale du dessus, sinon MainPage la traite ; non traitée, la page se ferme.</summary>
        public static Task RetourAsync() => SurUiAsync(async () =>
        {
            var navigation = Application.Current.MainPage.Navigation;
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    await PopupNavigation.Instance.PopAsync();
            }
            else if (navigation.ModalStack.Count > 0)
            {
                if (!navigation.ModalStack.Last().SendBackButtonPressed())
                    await navigation.PopModalAsync();
            }
            else
                Application.Current.MainPage.SendBackButtonPressed();
        });

        /// <summary>Exécute une commande liée sur le fil principal.</summary>
        public static Task ExecuterAsync(ICommand commande, object parametre = null) => SurUiAsync(() => commande.Execute(parametre));

        /// <summary>Réponses aux prochains dialogues d'alerte (vrai : bouton positif, faux : négatif).</summary>
        public static void Repondre(params bool[] positifs)
        {
            foreach (var positif in positifs)
                AlertDialog.Answers.Enqueue((int)(positif ? DialogButtonType.Positive : DialogButtonType.Negative));
        }

        /// <summary>Contrôle de la page par son nom (x:Name, AutomationId), son Placeholder ou son texte.</summary>
        public static T Trouver<T>(Element racine, string nom) where T : Element =>
            Chercher<T>(racine, nom) ?? throw new InvalidOperationException($"{typeof(T).Name} « {nom} » absent de {racine.GetType().Name}");

        /// <summary>Attend que le contrôle paraisse (une page peut le construire après une animation).</summary>
        private static async Task<T> TrouverAsync<T>(Element racine, string nom) where T : Element
        {
            T trouve = null;
            await AttendreAsync(() => (trouve = Chercher<T>(racine, nom)) != null, 15000, $"{typeof(T).Name} « {nom} » dans {racine.GetType().Name}");
            return trouve;
        }

        private static T Chercher<T>(Element racine, string nom) where T : Element => Descendants(racine).OfType<T>().FirstOrDefault(e =>
            ReferenceEquals(racine.FindByName(nom), e) || e.StyleId == nom || e.AutomationId == nom
            || (e as Entry)?.Placeholder == nom || e.GetType().GetProperty("Text")?.GetValue(e) as string == nom);

        private static IEnumerable<Element> Descendants(Element e)
        {
            yield return e;
            foreach (var enfant in ((IElementController)e).LogicalChildren)
                foreach (var d in Descendants(enfant))
                    yield return d;
        }
    }

    /// <summary>Démarre l'application avant tout test de la collection : ses services sont enregistrés comme sur l'appareil.</summary>
    public sealed class AppliDemarree
    {
        public AppliDemarree() => Appli.DemarrerAsync().GetAwaiter().GetResult();
    }

    /// <summary>Tests qui partagent l'application, son serveur et leurs états statiques.</summary>
    [CollectionDefinition("Appli")]
    public sealed class CollectionAppli : ICollectionFixture<AppliDemarree>
    {
    }
}
