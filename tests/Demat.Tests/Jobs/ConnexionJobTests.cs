/*
 * Runs the login, refusal and home-page flows through the real Xamarin.Forms pages, typing and
 * clicking by element name against the server the tests start. DemarrerAsync without credentials
 * gives the login page, and with credentials gives the home page. The tests then check what login
 * stores in the settings and local services, and how the home page routes to modules, the profile
 * popup, server choice and logout. Any user added to Appli.Serveur is removed in a finally block,
 * because the server is shared across the "Appli" test collection.
 */
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using Demat.View.Views;
using Demat.View.Views.Audit;
using Demat.View.Views.BEEP;
using Demat.View.Views.Eleveur;
using Demat.View.Views.Transporteur.Commun;
using Demat.ViewModel.ViewModels;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Démarrage, connexion par ConnexionPage et accueil, face au serveur démarré par le test.</summary>
    [Collection("Appli")]
    public class ConnexionJobTests
    {
        [Fact]
        public async Task ConnexionDepuisLeDemarrageEnregistreLeProfilSynchroniseEtOuvreLAccueil()
        {
            // With no credentials, DemarrerAsync must land on the login page. IsType fails
            // otherwise and gives the page typed for the steps below.
            var connexion = Assert.IsType<ConnexionPage>(await Appli.DemarrerAsync());
            await Appli.SaisirAsync(connexion, "entry_identifiant", "AB123");
            await Appli.SaisirAsync(connexion, "entry_motPasse", "eleveur");
            await Appli.CliquerAsync(connexion, "button_connexion");

            var accueil = await Appli.AttendrePageAsync<HomePage>();
            var vm = (HomeViewModel)accueil.BindingContext;
            // Checking the settings waits for the view to be visible, so the login's sync and
            // storage have finished.
            await Appli.AttendreAsync(() => vm.IsViewVisible);
            var reglages = BusinessServices.SettingsService;
            Assert.Equal("AB123", reglages.Identifiant);
            Assert.Equal(ProfilUtilisateur.Eleveur, reglages.MainProfilUtilisateur);
            var modules = await BusinessServices.ParametrageAppliService.GetModulesAsync();
            // Modules are sorted before comparison, so only the set of modules matters, not their
            // order.
            Assert.Equal(new[] { "MOD_BEEP", "MOD_ELEVAGE" }, modules.Select(m => m.Valeur).OrderBy(m => m));
            var site = Assert.Single(await BusinessServices.SiteChargementService.GetAsync());
            Assert.Equal("EARL du Bois", site.Nom);
            int abattoirs;
            // The expected abattoir count comes from the server under its lock, so the test
            // follows whatever the server seeds.
            lock (Appli.Serveur)
                abattoirs = Appli.Serveur.Abattoirs.Count;
            Assert.Equal(abattoirs, (await BusinessServices.AbattoirService.GetAsync()).Count);
            // The header text has two spaces after the dash. Affiche is run on the UI thread and
            // must match this exact string.
            Assert.True(await Appli.SurUiAsync(() => Appli.Affiche(accueil, "AB123 -  EARL du Bois")));
            Assert.True(accueil.FindByName<Frame>("frame_mod_elevage").IsVisible);
            Assert.False(accueil.FindByName<Frame>("frame_mod_chauffeur").IsVisible);
        }

        /// <summary>
        /// The exact refusal text shown after a wrong password. The empty-field case also uses it,
        /// to prove the text is gone.
        /// </summary>
        private const string Refus = "Authentification impossible, vérifiez votre identifiant et votre mot de passe.";

        [Fact]
        public async Task MauvaisMotDePasseEtChampVideDonnentLeurMessage()
        {
            var connexion = await Appli.DemarrerAsync();
            await Appli.SaisirAsync(connexion, "entry_identifiant", "AB123");
            await Appli.SaisirAsync(connexion, "entry_motPasse", "faux");
            await Appli.CliquerAsync(connexion, "button_connexion");
            await Appli.AttendreAsync(() => Appli.Affiche(connexion, Refus));
            // A refused login must leave no stored identity.
            Assert.Null(BusinessServices.SettingsService.Identifiant);

            // Champ vide : son message, et rien n'est envoyé (le message du serveur s'efface sans revenir).
            await Appli.SaisirAsync(connexion, "entry_motPasse", "");
            await Appli.CliquerAsync(connexion, "button_connexion");
            await Appli.AttendreAsync(() => Appli.Affiche(connexion, "Champ obligatoire"));
            // The half-second pause gives any wrongly sent request time to show the refusal again.
            // Empty-field validation must block sending altogether.
            await Task.Delay(500);
            Assert.False(await Appli.SurUiAsync(() => Appli.Affiche(connexion, Refus)));
            Assert.IsType<ConnexionPage>(Appli.PageAffichee);

            // Compte sans aucun droit : l'accueil oublie l'identité et revient à la connexion.
            var sansDroit = new DematServer.Utilisateur { Identifiant = "sansdroit", MotDePasse = "aucun", Profil = "AUDITEUR", Nom = "Sans droit" };
            lock (Appli.Serveur)
                Appli.Serveur.Utilisateurs.Add(sansDroit);
            try
            {
                await Appli.SaisirAsync(connexion, "entry_identifiant", "sansdroit");
                await Appli.SaisirAsync(connexion, "entry_motPasse", "aucun");
                await Appli.CliquerAsync(connexion, "button_connexion");
                // A new ConnexionPage instance is required (p != connexion), which shows that the
                // app navigated back to login rather than staying on the old page.
                await Appli.AttendreAsync(() => Appli.PageAffichee is ConnexionPage p && p != connexion, 15000, "retour à la connexion");
                Assert.Null(BusinessServices.SettingsService.Identifiant);
            }
            finally
            {
                // Removal runs in finally so a failure cannot leave the extra account for later
                // tests.
                lock (Appli.Serveur)
                    Appli.Serveur.Utilisateurs.Remove(sansDroit);
            }
        }

        /// <summary>
        /// One pass over the home page: the éleveur module, three other commands, the profile popup
        /// with a second site, the hidden server choice, logout, and then the chauffeur and
        /// auditeur tiles.
        /// </summary>
        [Fact]
        public async Task AccueilMeneAuxModulesAuProfilAuChoixDuServeurEtDeconnecte()
        {
            var accueil = await Appli.DemarrerAsync("AB123", "eleveur");
            var vm = (HomeViewModel)accueil.BindingContext;

            await Appli.CliquerAsync(accueil, "frame_mod_elevage");
            await Appli.AttendrePageAsync<HomeSitePage>();
            await Appli.RetourAsync();
            await Appli.AttendrePageAsync<HomePage>();
            // Each command must open its own page type. PopToRootAsync then returns to the home
            // page before the next command, on the UI thread because it navigates.
            foreach (var (commande, page) in new[] { (vm.NavigationBeepCommand, typeof(BeepHomePage)), (vm.NavigationPwaCommand, typeof(PwaPage)), (vm.ConsultNotifCommand, typeof(NotificationPage)) })
            {
                await Appli.ExecuterAsync(commande);
                await Appli.AttendreAsync(() => Appli.PageAffichee.GetType() == page);
                await Appli.SurUiAsync(() => accueil.Navigation.PopToRootAsync());
            }

            // Profil : un site ajouté par la popup, puis choisi.
            await Appli.CliquerAsync(accueil, "libelle_nom");
            var popup = await Appli.AttendrePageAsync<PopupProfilPage>();
            await Appli.CliquerAsync(popup, "AJOUTER UN SITE");
            await Appli.SaisirAsync(popup, "Identifiant (Indicatif de marquage)", "CD456");
            await Appli.SaisirAsync(popup, "Mot de passe", "site2");
            await Appli.CliquerAsync(popup, "Se connecter");
            // The popup login for CD456 must add a second displayed site before that site can be
            // chosen.
            await Appli.AttendreAsync(() => vm.SitesAffiches?.Count == 2);
            await Appli.CliquerAsync(accueil, "libelle_nom");
            await Appli.CliquerAsync(await Appli.AttendrePageAsync<PopupProfilPage>(), "CD456");
            await Appli.AttendreAsync(() => Appli.Affiche(accueil, "CD456 -  GAEC des Landes"));
            // Choosing a site in the popup switches the stored identifier to that site.
            Assert.Equal("CD456", BusinessServices.SettingsService.Identifiant);

            // Dix touches sur le logo : choix du serveur.
            var logo = (Image)NavigationPage.GetTitleView(accueil);
            // Ten taps through the title logo's single TapGestureRecognizer open the server
            // choice. Single fails if the logo has none or several.
            for (var i = 0; i < 10; i++)
                await Appli.SurUiAsync(() => logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(logo));
            var choix = await Appli.AttendrePageAsync<PopupView>();
            await Appli.SurUiAsync(() => Appli.Trouver<ValderelRadioButton>(choix, "Développement").Checked = true);
            // Repondre is set before the click so its answer is ready for the prompt that follows.
            // It is false here, and true before logging out.
            Appli.Repondre(false);
            await Appli.CliquerAsync(choix, "Sélectionner");
            // The wait ends once the web-service base URL has switched to the development entry.
            await Appli.AttendreAsync(() => WebServiceBaseResource.UrlServeur == "https://dev.server.example/WebService/");
            // ServeurAsync runs right after the URL switch, before the logout that follows.
            await Appli.ServeurAsync();

            Appli.Repondre(true);
            await Appli.ExecuterAsync(vm.DeconnecterCommand);
            await Appli.AttendrePageAsync<ConnexionPage>();
            // Logout must leave only the login page in the navigation stack, with no identity and
            // no local sites.
            Assert.Single(Application.Current.MainPage.Navigation.NavigationStack);
            Assert.Null(BusinessServices.SettingsService.Identifiant);
            Assert.Empty(await BusinessServices.SiteChargementService.GetAsync());

            // Les tuiles des autres profils.
            foreach (var (identifiant, motDePasse, tuile, page) in new[] { ("chauffeur1", "chauffeur", "frame_mod_chauffeur", typeof(HomeChauffeurPage)), ("auditeur1", "auditeur", "frame_mod_biosec", typeof(AuditListPage)) })
            {
                accueil = await Appli.DemarrerAsync(identifiant, motDePasse);
                await Appli.CliquerAsync(accueil, tuile);
                await Appli.AttendreAsync(() => Appli.PageAffichee.GetType() == page);
            }
        }
    }
}
