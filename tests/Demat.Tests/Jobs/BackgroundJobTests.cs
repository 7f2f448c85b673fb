/*
 * Drives the app's background alarm receiver and its reference-data sync against the test server,
 * then checks the results in the local database and on the server object. Alarme calls the
 * receiver directly, and AttendreAsync then polls the database until the background work shows up.
 * Before each alarm, the tests wait for the sync service to be idle and seed records left waiting
 * to be sent. Reads of the shared Appli.Serveur collections happen under a lock on that object.
 * The "Appli" collection makes xUnit run these tests one after another with the other classes that
 * share this app and server.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Droid;
using Demat.View.Views.Audit;
using Demat.View.Views.Eleveur;
using Demat.View.Views.Transporteur.Commun;
using Demat.ViewModel.ViewModels;
using Valderel.Core.Async;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Envoi en tâche de fond (récepteur de l'alarme) et synchronisation des données de référence.</summary>
    [Collection("Appli")]
    public class BackgroundJobTests
    {
        /// <summary>Ce que fait l'alarme : l'intention arrive au récepteur de l'application.</summary>
        static void Alarme()
        {
            // The receiver type is looked up by name in the Android assembly, found through
            // MainActivity, so a non-public type can still be reached.
            var type = typeof(MainActivity).Assembly.GetType("Demat.Droid.Service.BackgroundReceiver");
            // The true argument lets Activator use a non-public parameterless constructor.
            var recepteur = (Android.Content.BroadcastReceiver)Activator.CreateInstance(type, true);
            // OnReceive is called synchronously on the test thread, so callers must poll for
            // results rather than expect them when this returns.
            recepteur.OnReceive(Android.App.Application.Context, new Android.Content.Intent(Android.App.Application.Context, type));
        }

        /// <summary>Touche une tuile de l'accueil (rendu par DemarrerAsync une fois son chargement fini).</summary>
        static async Task OuvrirModuleAsync(Func<HomeViewModel, System.Windows.Input.ICommand> tuile)
        {
            // The home page must already be displayed, because its BindingContext is cast to
            // HomeViewModel. The selector chooses which tile command to run.
            await Appli.ExecuterAsync(tuile((HomeViewModel)Appli.PageAffichee.BindingContext));
        }

        /// <summary>Attend, hors du fil principal, qu'une lecture de la base devienne vraie.</summary>
        static async Task AttendreAsync(Func<Task<bool>> condition)
        {
            // The condition is checked before any delay, so an already-true read returns at once.
            // Otherwise it polls every 100 ms and throws TimeoutException once 20 seconds have
            // passed since the first call, which allows roughly 200 checks.
            for (var fin = DateTime.UtcNow.AddSeconds(20); !await condition(); await Task.Delay(100))
                if (DateTime.UtcNow > fin)
                    throw new TimeoutException();
        }

        /// <summary>Bon abattoir d'AB123 resté en attente d'envoi, comme les écrans le laissent sans réseau.</summary>
        static async Task<IBonEnlevement> BonEnAttenteAsync(int? idSiteChargement)
        {
            // The bon is only saved locally in EnAttenteEnvoi state, with no link yet. The test
            // reads the link back once the alarm has sent the bon.
            var bon = BusinessServices.BonEnlevementService.CreateObject();
            bon.Etat = EtatBonEnlevement.EnAttenteEnvoi;
            bon.DateCreation = DateTime.Now;
            // Null when the chauffeur seeds the bon, and the single local site's ID when the
            // éleveur does.
            bon.IDSiteChargement = idSiteChargement;
            bon.IDBdPorcSiteChargement = "AB123";
            bon.CodePaysSiteChargement = "FR";
            bon.TypeBonEnlevement = TypeBonEnlevement.Abattoir;
            await BusinessServices.BonEnlevementService.SaveAsync(bon);
            return bon;
        }

        /// <summary>
        /// One long scenario covers the chauffeur, the éleveur and the auditeur in turn. Each
        /// profile is started fresh by DemarrerAsync before its own records are seeded.
        /// </summary>
        [Fact]
        public async Task LAlarmeEnvoieBonsTourneesEtAuditsEnAttente()
        {
            await Appli.DemarrerAsync("chauffeur1", "chauffeur");
            await OuvrirModuleAsync(h => h.NavigationChauffeurCommand);
            await Appli.AttendrePageAsync<HomeChauffeurPage>();
            // Waiting for trucks shows the chauffeur's reference sync has stored data; the tournée
            // below needs an existing truck ID.
            await AttendreAsync(async () => await BusinessServices.CamionService.GetCountAsync() > 0);
            // The sync must be idle before seeding, so its run cannot overlap the alarm run that
            // the test is measuring.
            await Appli.AttendreAsync(() => !((IAsyncTask)BusinessServices.SyncService).IsBusy);
            // Tournée et bon restés en attente d'envoi, comme les écrans du chauffeur les laissent sans réseau.
            var tournee = BusinessServices.TourneeService.CreateObject();
            tournee.IDChauffeur = "chauffeur1";
            tournee.IDCamion = (await BusinessServices.CamionService.GetAsync()).First().ID;
            tournee.Type = TypeTournee.Realisee;
            tournee.Etat = EtatTournee.EnAttenteEnvoi;
            tournee.DateHeureCreation = DateTime.Now;
            await BusinessServices.TourneeService.SaveAsync(tournee);
            var bon = await BonEnAttenteAsync(null);
            // The count taken before the alarm lets Skip isolate exactly the tournées this alarm
            // adds, even if earlier tests left some on the server.
            int tourneesRecues;
            lock (Appli.Serveur)
                tourneesRecues = Appli.Serveur.TourneesValidees.Count;

            Alarme();
            // Both states are polled separately because nothing here fixes the order in which the
            // alarm sends tournées and bons.
            await AttendreAsync(async () => (await BusinessServices.TourneeService.GetByIDAsync(tournee.ID)).Etat == EtatTournee.Envoyee);
            await AttendreAsync(async () => (await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID)).Etat == EtatBonEnlevement.Envoye);
            // The link is read only after the Envoye state is reached, because it is what matches
            // the local bon to the server's copy.
            var lien = (await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID)).Lien;
            lock (Appli.Serveur)
            {
                // Single fails if the alarm sent zero or more than one new tournée.
                Assert.Equal("chauffeur1", Appli.Serveur.TourneesValidees.Skip(tourneesRecues).Single().Chauffeur);
                Assert.Contains(Appli.Serveur.Bons, b => b.Lien == lien);
            }
            // Bon envoyé puis supprimé hors réseau : l'alarme le retire du serveur puis de la base.
            bon = await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID);
            // Marking an already-sent bon for deletion is the case the second alarm run must
            // handle: removal on the server, then from the database.
            bon.Etat = EtatBonEnlevement.EnAttenteSuppression;
            await BusinessServices.BonEnlevementService.SaveAsync(bon);
            Alarme();
            // Success here is the local row disappearing, so GetByIDAsync returning null ends the
            // wait.
            await AttendreAsync(async () => await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID) == null);
            lock (Appli.Serveur)
                Assert.DoesNotContain(Appli.Serveur.Bons, b => b.Lien == lien);

            // Bon de l'éleveur en attente : l'alarme l'envoie puis synchronise l'éleveur, sans laisser le service occupé.
            await Appli.DemarrerAsync("AB123", "eleveur");
            await Appli.AttendreAsync(() => !((IAsyncTask)BusinessServices.SyncService).IsBusy);
            bon = await BonEnAttenteAsync((await BusinessServices.SiteChargementService.GetAsync()).Single().ID);
            Alarme();
            await AttendreAsync(async () => (await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID)).Etat == EtatBonEnlevement.Envoye);
            // Sending the bon is not enough. After the whole idle wait, the sync service must also
            // have released its busy flag.
            await Appli.AttendreReposAsync();
            Assert.False(((IAsyncTask)BusinessServices.SyncService).IsBusy);

            await Appli.DemarrerAsync("auditeur1", "auditeur");
            // The audit needs an existing questionnaire ID, so the wait covers the auditeur's
            // questionnaire sync.
            await AttendreAsync(async () => await BusinessServices.QuestionnaireService.GetCountAsync() > 0);
            var audit = BusinessServices.AuditService.CreateObject();
            audit.DateCreation = DateTime.Now;
            audit.IDBdPorc = "0";
            audit.IdQuestionnaire = (await BusinessServices.QuestionnaireService.GetAsync()).First().ID;
            audit.Parametres = "{}";
            audit.Utilisateur = "auditeur1";
            audit.Nom = "Audit en attente";
            audit.Etat = EtatAudit.EnAttenteEnvoi;
            await BusinessServices.AuditService.SaveAsync(audit);

            Alarme();
            // Success is read as no audit left in EnAttenteEnvoi. The server's audit dictionary is
            // then searched by name and user.
            await AttendreAsync(async () => (await BusinessServices.AuditService.GetAll(null, (int)EtatAudit.EnAttenteEnvoi)).Count == 0);
            lock (Appli.Serveur)
                Assert.Contains(Appli.Serveur.Audits.Values, a => (string)a["Nom"] == "Audit en attente" && (string)a["Utilisateur"] == "auditeur1");
        }

        /// <summary>
        /// Checks that each profile's first sync copies the server's reference data into local
        /// services. The éleveur part also runs under the fr-FR culture, where the decimal
        /// separator is a comma.
        /// </summary>
        [Fact]
        public async Task LaSynchronisationRapporteLesDonneesDuServeur()
        {
            // Position du bon semé, écrite par le serveur avec un point, relue par un appareil en français.
            var serveur = Appli.Serveur;
            // The first server bon for AB123 gets a temporary position element, and the finally
            // block removes it so later tests see the server unchanged.
            var seme = serveur.Bons.First(b => b.Idm == "AB123");
            var position = new XElement("geolocalisationKML", new XElement("coord", "48.11;-1.68"));
            // The previous default culture is kept so the finally block can restore it for every
            // thread created later.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            lock (serveur)
                seme.Be.Add(position);
            // DefaultThreadCurrentCulture applies to threads that have not set their own culture,
            // so the sync's parsing of "48.11" must not depend on the device culture to produce
            // 48.11.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fr-FR");
            try
            {
                await Appli.DemarrerAsync("AB123", "eleveur");
                await OuvrirModuleAsync(h => h.NavigationEleveurCommand);
                await Appli.AttendrePageAsync<HomeSitePage>();
                IBonEnlevement relu = null;
                // Assignment inside the predicate keeps the matching bon once it appears, found by
                // the server bon's link.
                await AttendreAsync(async () => (relu = (await BusinessServices.BonEnlevementService.FindAll()).FirstOrDefault(b => b.Lien == seme.Lien)) != null);
                Assert.Equal((48.11, -1.68), (relu.Latitude, relu.Longitude));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                lock (serveur)
                    position.Remove();
            }
            // The server's list is compared unsorted against the locally sorted IDs, so the server
            // must already hold them in identifier order.
            Assert.Equal(serveur.Abattoirs.Select(a => (string)a["identifiant"]), (await BusinessServices.AbattoirService.GetAsync()).Select(a => a.IDBdPorc).OrderBy(i => i));
            Assert.Equal(serveur.Groupements.Select(g => (string)g["identifiant"]), (await BusinessServices.GroupementService.GetAsync()).Select(g => g.IDBdPorc).OrderBy(i => i));
            var site = (await BusinessServices.SiteChargementService.GetAsync()).Single();
            // The linked receiving sites are stored as one string with a trailing semicolon after
            // each IDM.
            Assert.Equal(((string)serveur.Site("AB123")["nom"], "CD456;"), (site.Nom, site.IDMSitesRecepteursLies));
            Assert.Equal(new[] { "VPF", "LR/FERMIER" }, (await BusinessServices.SiteDemarcheQualiteService.GetAsync()).Select(d => d.Code));
            Assert.Equal(new[] { "ICAAbattoir", "ICATransfert" }, (await BusinessServices.ParametrageService.GetAsync()).Select(p => p.Code).OrderBy(c => c));

            await Appli.DemarrerAsync("chauffeur1", "chauffeur");
            await OuvrirModuleAsync(h => h.NavigationChauffeurCommand);
            await Appli.AttendrePageAsync<HomeChauffeurPage>();
            // Exactly two trucks, not just any, so the wait also fails if the sync duplicated or
            // dropped some.
            await AttendreAsync(async () => await BusinessServices.CamionService.GetCountAsync() == 2);
            Assert.Equal(new[] { "CR01" }, (await BusinessServices.CentreRassemblementService.GetAsync()).Select(c => c.IDBdPorc));
            Assert.Equal(("Transports Martin", "FR-35-001"), (BusinessServices.SettingsService.Transporteur, BusinessServices.SettingsService.NumeroAgrement));
            await AttendreAsync(async () => (await BusinessServices.EtapeService.GetAsync()).Any(e => e.IDBdPorcSite == "AB123" && e.CodePaysSite == "FR")); // étape prévue et son pays

            await Appli.DemarrerAsync("auditeur1", "auditeur");
            // The local questionnaire count must reach the server's count, not just be non-zero.
            await AttendreAsync(async () => await BusinessServices.QuestionnaireService.GetCountAsync() == serveur.Questionnaires.Count);
            Assert.Equal(new[] { "MOD_BIOSEC", "MOD_LPF" }, (await BusinessServices.ParametrageAppliService.GetModulesAsync()).Select(m => m.Valeur));
        }
    }
}
