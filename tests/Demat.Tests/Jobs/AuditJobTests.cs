/*
 * Drives the application's audit, BEEP, PWA and notification screens the way a user would, against
 * the in-process server, through the Appli helpers. Most tests start through Appli.DemarrerAsync,
 * which wipes the device and logs in. The rest go through DemarrerAuditAsync, which also creates
 * one BIOSEC audit on IDM AB123 and opens its detail page. Each step waits for the expected page
 * and view-model state before acting. Checks read the view models, the local base through
 * BusinessServices (polled by AttendreBaseAsync off the main thread), and Appli.Serveur, always
 * under its lock. Answers to confirmation dialogs are queued with Appli.Repondre before the
 * command that raises them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.View.Views;
using Demat.View.Views.Audit;
using Demat.View.Views.BEEP;
using Demat.ViewModel.ViewModels;
using Demat.ViewModel.ViewModels.Audit;
using Demat.ViewModel.ViewModels.BEEP;
using SignaturePad.Forms;
using Valderel.Core.Async;
using Xamarin.Forms;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Audit (liste, démarrage, questions, feuille d'engagement, envoi, suppression), BEEP/PWA et notifications.</summary>
    [Collection("Appli")]
    public class AuditJobTests
    {
        /// <summary>Auditeur connecté : tuile BIOSEC, nouvel audit sur l'IDM AB123, puis sa fiche ouverte depuis la liste.</summary>
        private static async Task<AuditDetailPage> DemarrerAuditAsync()
        {
            // Wipes the device and logs in as an auditor; returns the home page once its
            // synchronisation is done.
            var accueil = await Appli.DemarrerAsync("auditeur1", "auditeur");
            // The audit needs its questionnaire in the base, and the home page's synchronisation
            // brings it.
            await QuestionnairesSynchronisesAsync();
            var edition = await EditionAsync(accueil, "frame_mod_biosec");
            var vmEdition = (AuditEditionViewModel)edition.BindingContext;
            // Index 0 picks the first questionnaire; the picker is touched on the main thread,
            // like any view.
            await Appli.SurUiAsync(() => Trouver<Picker>(edition).SelectedIndex = 0);
            // Single() requires the chosen questionnaire to expose exactly one parameter, here the
            // IDM.
            await Appli.SurUiAsync(() => vmEdition.ListeParameters.Single().Value = "AB123");
            await Appli.ExecuterAsync(vmEdition.SaveCommand);
            IAudit cree = null;
            // Saving is asynchronous, so the base is polled; SingleOrDefault throws if more than
            // one audit exists, which the wiped device rules out.
            await AttendreBaseAsync(async () => (cree = (await BusinessServices.AuditService.GetAll(null, -1)).SingleOrDefault()) != null);
            // La page d'édition remplace la liste (NavigationType.Root) : le retour mène à l'accueil.
            accueil = await Appli.AttendrePageAsync<HomePage>();
            await Appli.CliquerAsync(accueil, "frame_mod_biosec");
            var liste = await Appli.AttendrePageAsync<AuditListPage>();
            var vmListe = (AuditListViewModel)liste.BindingContext;
            // La liste (vue-modèle unique) montre l'audit créé, non celui d'un démarrage précédent.
            await Appli.AttendreAsync(() => vmListe.Items.Count == 1 && vmListe.Items[0].DateCreation == cree.DateCreation);
            Assert.Equal("AB123 - EARL du Bois", vmListe.Items[0].Nom);
            // Executing SelectedCommand with the item is what a tap on the row does.
            await Appli.ExecuterAsync(vmListe.SelectedCommand, vmListe.Items[0]);
            return await Appli.AttendrePageAsync<AuditDetailPage>();
        }

        /// <summary>Tuile d'un module d'audit, nouvel audit : page d'édition chargée avec ses questionnaires.</summary>
        private static async Task<AuditEditionPage> EditionAsync(Page accueil, string tuile)
        {
            await Appli.CliquerAsync(accueil, tuile);
            // AddNewItemCommand on the list's view model opens the edition page for a new audit.
            await Appli.ExecuterAsync(((AuditListViewModel)(await Appli.AttendrePageAsync<AuditListPage>()).BindingContext).AddNewItemCommand);
            var edition = await Appli.AttendrePageAsync<AuditEditionPage>();
            // Both conditions are needed: the view must be shown and the picker filled, or
            // selecting index 0 would find nothing.
            await Appli.AttendreAsync(() => ((AuditEditionViewModel)edition.BindingContext).IsViewVisible && Trouver<Picker>(edition).ItemsSource?.Count > 0);
            return edition;
        }

        [Fact]
        public async Task AuditRempliEnvoyeAuServeurPuisSupprime()
        {
            var detail = await DemarrerAuditAsync();
            var vmDetail = (AuditDetailViewModel)detail.BindingContext;
            await Appli.ExecuterAsync(vmDetail.SaisieQuestionnaireCommand);
            var question = await Appli.AttendrePageAsync<QuestionPage>();
            var vmQuestion = (QuestionViewModel)question.BindingContext;
            // Two questions: the first saved with an empty comment, the second with text; the loop
            // advances only after Etape grows.
            foreach (var valeur in new[] { "", "Sas avec pédiluve" })
            {
                // Etape is read only once the question view shows, so the comparison below starts
                // from the current step.
                await Appli.AttendreAsync(() => vmQuestion.IsQuestionViewVisible);
                var etape = vmQuestion.Etape;
                await Appli.SurUiAsync(() =>
                {
                    var reponses = Trouver<ListView>(question);
                    reponses.SelectedItem = reponses.ItemsSource.Cast<IReponse>().Last(); // clôture : « Non », non conforme
                    Trouver<Entry>(question).Text = valeur;
                });
                await Appli.CliquerAsync(question, "button_enregistrer");
                // A larger Etape shows that the save was accepted and the next question loaded.
                await Appli.AttendreAsync(() => vmQuestion.Etape > etape);
            }
            await Appli.AttendreAsync(() => vmQuestion.IsEndFamilleViewVisible);
            // Leaves the end of the family to reach the end of the questionnaire, which
            // ValiderQuestionnaireCommand closes.
            await Appli.ExecuterAsync(vmQuestion.NextFamilleCommand);
            await Appli.AttendreAsync(() => vmQuestion.IsEndQuestionnaireViewVisible);
            await Appli.ExecuterAsync(vmQuestion.ValiderQuestionnaireCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            // La fiche qui réapparaît envoie d'elle-même l'audit jamais synchronisé.
            await Appli.AttendreAsync(() => vmDetail.Audit.IDBdPorc != "0");

            // Questionnaire visualisé : sa famille ; résultat : la non-conformité de niveau 3 comptée.
            await Appli.ExecuterAsync(vmDetail.VisualiserQuestionnaireCommand);
            var familles = await Appli.AttendrePageAsync<ListeFamillePage>();
            var vmFamilles = (ListeFamilleViewModel)familles.BindingContext;
            // The family label must be visible, with all of its parents, not merely present in the
            // tree.
            await Appli.AttendreAsync(() => vmFamilles.IsViewVisible && Appli.Affiche(familles, "Accès au site (2 questions)"));
            await Appli.ExecuterAsync(vmFamilles.BackCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            await Appli.ExecuterAsync(vmDetail.ResultatAuditCommand);
            familles = await Appli.AttendrePageAsync<ListeFamillePage>();
            // Both the view-model count and the label shown must agree on a single level-3
            // non-conformity.
            await Appli.AttendreAsync(() => vmFamilles.NC3 == 1 && Appli.Affiche(familles, "1 non conformités de niveau 3"));
            await Appli.ExecuterAsync(vmFamilles.BackCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            await Appli.ExecuterAsync(vmDetail.ParamCommand);
            var vmParam = (AuditParamViewModel)(await Appli.AttendrePageAsync<AuditParamPage>()).BindingContext;
            // The flag and the save run in one main-thread step, so the command sees the new
            // value.
            await Appli.SurUiAsync(() => { vmParam.HideBackgroundRecap = true; vmParam.SaveCommand.Execute(null); });
            await Appli.AttendrePageAsync<AuditDetailPage>();
            // The flag is stored in the base as 1.
            Assert.Equal(1, (await BusinessServices.AuditService.GetAll(null, -1)).Single().HideBackgroundRecap);

            await Appli.ExecuterAsync(vmDetail.SyncCommand);
            await Appli.AttendreAsync(() => vmDetail.Audit.IDBdPorc != "0");
            string envoye;
            // The server changes its data on request threads, so the JSON is copied under the lock
            // and checked outside it.
            lock (Appli.Serveur) envoye = Appli.Serveur.Audits[vmDetail.Audit.IDBdPorc].ToJsonString();
            Assert.Contains("1112", envoye);
            // Only the text before the accented letter is matched, so the check does not depend on
            // how the JSON text encodes it.
            Assert.Contains("Sas avec p", envoye);

            // Supprimé : la liste retrouvée se recharge, vide (après l'envoi que la fiche a pu relancer d'elle-même).
            await Appli.AttendreReposAsync();
            // Queued before the command, this answers its confirmation dialog with the positive
            // button.
            Appli.Repondre(true);
            await Appli.ExecuterAsync(vmDetail.DeleteAuditCommand);
            var vmListe = (AuditListViewModel)(await Appli.AttendrePageAsync<AuditListPage>()).BindingContext;
            // IsViewVisible makes sure the count is read after the list page reloads.
            await Appli.AttendreAsync(() => vmListe.IsViewVisible && vmListe.Items.Count == 0);
            // Deleting on the device also removed the audit from the server.
            lock (Appli.Serveur) Assert.False(Appli.Serveur.Audits.ContainsKey(vmDetail.Audit.IDBdPorc));
            Assert.Empty(await BusinessServices.AuditService.GetAll(null, -1));
        }

        [Fact]
        public async Task QuestionnaireRemplaceOuRetireSurLeServeurGardeIndisponibleTantQuUnAuditLUtilise()
        {
            await DemarrerAuditAsync();
            await Appli.RetourAsync();
            var vmListe = (AuditListViewModel)(await Appli.AttendrePageAsync<AuditListPage>()).BindingContext;
            // The live server list; biosec and its index are kept so the finally block can restore
            // both.
            var serveur = Appli.Serveur.Questionnaires;
            var biosec = serveur.Single(q => (string)q["code_questionnaire"] == "BIOSEC");
            var rang = serveur.IndexOf(biosec);
            // Single() throws if version 1 of BIOSEC is gone, so each call also checks that the
            // base keeps it.
            async Task<IQuestionnaire> LocalAsync() => (await BusinessServices.QuestionnaireService.GetAllWithChildren()).Single(q => q.CodeQuestionnaire == "BIOSEC" && q.Version == 1);
            try
            {
                // Version 2 sur le serveur, puis questionnaire retiré : la version 1 de l'audit reste, indisponible en base.
                lock (Appli.Serveur)
                    biosec["version_questionnaire"] = "2";
                // The forced synchronisation sees version 2 on the server.
                await Appli.ExecuterAsync(vmListe.SynchronisationForceeCommand);
                await AttendreBaseAsync(async () => !(await LocalAsync()).Disponible);
                // Comme l'utilisateur, qui attend la fin de la synchronisation avant de la relancer.
                await Appli.AttendreAsync(() => !((IAsyncTask)BusinessServices.SyncService).IsBusy);
                // Marks it available again so that the removal below is seen on its own.
                var local = await LocalAsync();
                local.Disponible = true;
                await BusinessServices.QuestionnaireService.SaveAsync(local);
                lock (Appli.Serveur)
                    serveur.Remove(biosec);
                await Appli.ExecuterAsync(vmListe.SynchronisationForceeCommand);
                // Version 1 must turn unavailable again, still present because the audit uses it.
                await AttendreBaseAsync(async () => !(await LocalAsync()).Disponible);
            }
            finally
            {
                // The server is shared by the whole process, so its questionnaire goes back to
                // version 1, and to its place in the list if removed.
                lock (Appli.Serveur)
                {
                    biosec["version_questionnaire"] = "1";
                    // A null Parent means the node is no longer in the list.
                    if (biosec.Parent == null)
                        serveur.Insert(rang, biosec);
                }
            }
        }

        [Fact]
        public async Task AuditEnvoyeReprisDepuisLeServeurSurUnAppareilVide()
        {
            var vmDetail = (AuditDetailViewModel)(await DemarrerAuditAsync()).BindingContext;
            await Appli.ExecuterAsync(vmDetail.SaisieQuestionnaireCommand);
            var vmQuestion = (QuestionViewModel)(await Appli.AttendrePageAsync<QuestionPage>()).BindingContext;
            await Appli.AttendreAsync(() => vmQuestion.IsQuestionViewVisible);
            await Appli.SurUiAsync(() =>
            {
                // Answers the first question with its last answer straight on the view model, then
                // saves in the same main-thread step.
                vmQuestion.SelectedAnswer = new List<IReponse> { vmQuestion.CurrentQuestion.Value.ListeReponses.Last() };
                vmQuestion.SaveCommand.Execute(null);
            });
            // Etape 2 shows that the first answer was saved.
            await Appli.AttendreAsync(() => vmQuestion.Etape == 2);
            await Appli.ExecuterAsync(vmQuestion.AccueilCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            // De retour sur la fiche, l'audit répondu et jamais synchronisé s'envoie de lui-même.
            await Appli.AttendreAsync(() => vmDetail.Audit.IDBdPorc != "0");
            // The server ID is kept to recognise the audit once the device has been wiped.
            var id = vmDetail.Audit.IDBdPorc;

            // Appareil vidé : le contrôle des paramètres signale l'audit en cours, repris (Oui) avec ses réponses.
            Appli.Repondre(true);
            // The helper wipes the device again; the queued positive answer resumes the audit
            // found on the server.
            var detail = await DemarrerAuditAsync();
            var audit = ((AuditDetailViewModel)detail.BindingContext).Audit;
            // The resumed audit keeps the server ID of the one sent.
            Assert.Equal(id, audit.IDBdPorc);
            // The saved answer came back with the audit.
            Assert.Contains(await BusinessServices.UtilisateurReponseService.FindByAudit(audit.ID), r => r.ReponseId == 1112);

            Appli.Repondre(true);
            // Cleanup: deleting, confirmed by the queued answer, leaves neither the audit nor its
            // answers for the next tests.
            await Appli.ExecuterAsync(((AuditDetailViewModel)detail.BindingContext).DeleteAuditCommand);
            await Appli.AttendrePageAsync<AuditListPage>();
        }

        [Fact]
        public async Task SignatureDeLEleveurGardeeSurLAuditEtRemontreALaReouverture()
        {
            var detail = await DemarrerAuditAsync();
            var vmDetail = (AuditDetailViewModel)detail.BindingContext;
            await Appli.ExecuterAsync(vmDetail.FeuilleEngagementCommand);
            var feuille = await Appli.AttendrePageAsync<FeuilleEngagementPage>();
            var vm = (FeuilleEngagementViewModel)feuille.BindingContext;
            // Executed before signing, as the user does on this sheet.
            await Appli.ExecuterAsync(vm.FaitACommand);
            // Twenty points make a zigzag: x goes from 5 to 100 in steps of 5, y is 20 + (i mod 7)
            // × 10; for i = 8, the point is (45, 30).
            await Appli.SurUiAsync(() => Trouver<SignaturePadView>(feuille).Points = Enumerable.Range(0, 20).Select(i => new SignaturePoint(5 + i * 5, 20 + i % 7 * 10)));
            // The button is found by its text.
            await Appli.CliquerAsync(feuille, "Signer");
            await Appli.AttendreAsync(() => vm.IsSignatureImageVisible);
            var audit = (await BusinessServices.AuditService.GetAll(null, -1)).Single();
            // The grower's signature is stored on the audit once the image shows.
            Assert.NotEmpty(audit.Signature1);

            // Annuler remontre le pad sans effacer la signature : rouverte, la feuille montre l'image gardée.
            await Appli.CliquerAsync(feuille, "Annuler");
            await Appli.ExecuterAsync(vm.AccueilCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            await Appli.ExecuterAsync(vmDetail.FeuilleEngagementCommand);
            feuille = await Appli.AttendrePageAsync<FeuilleEngagementPage>();
            // Reopened, the sheet must show the stored image with the pad hidden.
            await Appli.AttendreAsync(() => vm.IsSignatureImageVisible && !vm.IsSignaturePadVisible);

            // Signature de l'auditeur gardée, puis chacune supprimée par le bouton de sa barre, confirmé : l'audit ne la garde plus.
            var barre2 = feuille.FindByName<StackLayout>("sl_toolbar_exist2");
            // The buttons of the second pad sit in the layout that follows sl_toolbar_exist2 among
            // its parent's children.
            var boutons2 = ((StackLayout)barre2.Parent).Children;
            await Appli.SurUiAsync(() => feuille.FindByName<SignaturePadView>("mySignaturePad2").Points = Enumerable.Range(0, 20).Select(i => new SignaturePoint(5 + i * 5, 20 + i % 7 * 10)));
            // Clicks the second child of that following layout, which must store the auditor's
            // signature.
            await Appli.SurUiAsync(() => ((Button)((StackLayout)boutons2[boutons2.IndexOf(barre2) + 1]).Children[1]).SendClicked());
            // Waits until the base holds Signature2.
            await AttendreBaseAsync(async () => (await BusinessServices.AuditService.GetAll(null, -1)).Single().Signature2 != null);
            // Two positive answers queued, one for each deletion's confirmation dialog.
            Appli.Repondre(true, true);
            await Appli.SurUiAsync(() => ((Button)barre2.Children[0]).SendClicked());
            await Appli.CliquerAsync(feuille, "Supprimer");
            // Both signatures must be cleared in the single stored audit.
            await AttendreBaseAsync(async () => (await BusinessServices.AuditService.GetAll(null, -1)).Single() is var a && a.Signature1 == null && a.Signature2 == null);
        }

        [Fact]
        public async Task AuditLpfPublieSeulementAvecLaSignatureDeLEleveur()
        {
            var accueil = await Appli.DemarrerAsync("auditeur1", "auditeur");
            await QuestionnairesSynchronisesAsync();
            // Valider avant d'avoir choisi un questionnaire : l'erreur est montrée et l'accueil revient.
            var vide = await EditionAsync(accueil, "frame_mod_lpf");
            // Index -1 leaves no questionnaire chosen, so saving must fail and bring the home page
            // back.
            await Appli.SurUiAsync(() => Trouver<Picker>(vide).SelectedIndex = -1);
            await Appli.ExecuterAsync(((AuditEditionViewModel)vide.BindingContext).SaveCommand);
            accueil = await Appli.AttendrePageAsync<HomePage>();

            var edition = await EditionAsync(accueil, "frame_mod_lpf");
            var vmEdition = (AuditEditionViewModel)edition.BindingContext;
            // Chooses the first LPF questionnaire and sets the search to the IDM in the same
            // main-thread step.
            await Appli.SurUiAsync(() => { Trouver<Picker>(edition).SelectedIndex = 0; vmEdition.CritereRecherche = "AB123"; });
            await Appli.ExecuterAsync(vmEdition.SearchCommand);
            // The search must find exactly one site, which is then selected and confirmed.
            await Appli.AttendreAsync(() => vmEdition.SitesAffichesRecherches.Count == 1);
            await Appli.SurUiAsync(() => vmEdition.SiteAfficheSelectionne = vmEdition.SitesAffichesRecherches[0]);
            await Appli.ExecuterAsync(vmEdition.SelectionnerSiteCommand);
            await Appli.CliquerAsync(await Appli.AttendrePageAsync<HomePage>(), "frame_mod_lpf");
            var vmListe = (AuditListViewModel)(await Appli.AttendrePageAsync<AuditListPage>()).BindingContext;
            // The list must hold only the new audit, of type LPF.
            await Appli.AttendreAsync(() => vmListe.Items.Count == 1 && vmListe.Items[0].Questionnaire.TypeQuestionnaire == "LPF");
            await Appli.ExecuterAsync(vmListe.SelectedCommand, vmListe.Items[0]);
            var detail = await Appli.AttendrePageAsync<AuditDetailPage>();
            var vm = (AuditDetailViewModel)detail.BindingContext;

            Appli.Repondre(true);
            // A first publication, confirmed, before any signature.
            await Appli.ExecuterAsync(vm.PublishCommand);
            // Waits for the send to end before checking the server.
            await Appli.AttendreAsync(() => !vm.EnvoiEnCours);
            // No audit may reach the PUBLIE status without the grower's signature.
            lock (Appli.Serveur) Assert.DoesNotContain(Appli.Serveur.Audits.Values, a => (string)a["Status"] == "PUBLIE");

            // The last toolbar item opens the signature popup.
            await Appli.SurUiAsync(() => ((IMenuItemController)detail.ToolbarItems.Last()).Activate());
            var popup = await Appli.AttendrePageAsync<PopupView>();
            // Twenty points: x from 10 to 200 in steps of 10, y between 50 and 130 by (i mod 5) ×
            // 20.
            await Appli.SurUiAsync(() => Trouver<SignaturePadView>(popup).Points = Enumerable.Range(0, 20).Select(i => new SignaturePoint(10 + i * 10, 50 + i % 5 * 20)));
            await Appli.CliquerAsync(popup, "Confirmer");
            await Appli.AttendrePageAsync<AuditDetailPage>();
            await Appli.ExecuterAsync(vm.SaisieQuestionnaireCommand);
            var vmQuestion = (QuestionViewModel)(await Appli.AttendrePageAsync<QuestionPage>()).BindingContext;
            await Appli.AttendreAsync(() => vmQuestion.IsQuestionViewVisible);
            // Saves the first answer of the first question.
            await Appli.SurUiAsync(() => { vmQuestion.SelectedAnswer = vmQuestion.CurrentQuestion.Value.ListeReponses.Take(1).ToList(); vmQuestion.SaveCommand.Execute(null); });
            await Appli.AttendreAsync(() => vmQuestion.IsEndFamilleViewVisible);
            await Appli.ExecuterAsync(vmQuestion.AccueilCommand);
            await Appli.AttendrePageAsync<AuditDetailPage>();
            await Appli.AttendreReposAsync(); // la fiche retrouvée a fini d'envoyer d'elle-même la réponse

            Appli.Repondre(true);
            // The second publication, now signed, is confirmed too.
            await Appli.ExecuterAsync(vm.PublishCommand);
            // The lock is taken inside the condition, which runs on the main thread, since the
            // server changes its data on its own threads.
            await Appli.AttendreAsync(() => { lock (Appli.Serveur) return Appli.Serveur.Audits.Values.Any(a => (string)a["Status"] == "PUBLIE" && a["Signature"] != null); });
        }

        [Fact]
        public async Task BeepPwaEtNotificationsDepuisLAccueil()
        {
            // Logs in as a grower, whose home page shows the BEEP tile.
            var accueil = await Appli.DemarrerAsync("AB123", "eleveur");
            var vm = (HomeViewModel)accueil.BindingContext;
            // The tile appears once the home page has finished loading.
            await Appli.AttendreAsync(() => vm.IsModBeepVisible);
            await Appli.ExecuterAsync(vm.NavigationBeepCommand);
            var beep = await Appli.AttendrePageAsync<BeepHomePage>();
            await Appli.ExecuterAsync(((BeepHomeViewModel)beep.BindingContext).AccueilCommand);
            await Appli.AttendrePageAsync<HomePage>();
            await Appli.ExecuterAsync(vm.NavigationPwaCommand);
            var pwa = await Appli.AttendrePageAsync<PwaPage>();
            await Appli.ExecuterAsync(((PwaViewModel)pwa.BindingContext).AccueilCommand);
            await Appli.AttendrePageAsync<HomePage>();
            await Appli.ExecuterAsync(vm.ConsultNotifCommand);
            // The expected text keeps its trailing space, as the page's label shows it.
            Assert.Equal("Notifications ", (await Appli.AttendrePageAsync<NotificationPage>()).FindByName<Label>("libelle_1").Text);
            await Appli.RetourAsync();

            // Déconnexion depuis BEEP : identifiants effacés, connexion auditeur à l'écran.
            await Appli.ExecuterAsync(vm.NavigationBeepCommand);
            beep = await Appli.AttendrePageAsync<BeepHomePage>();
            Appli.Repondre(true);
            // The queued positive answer confirms the logout.
            await Appli.ExecuterAsync(((BeepHomeViewModel)beep.BindingContext).DeconnecterCommand);
            await Appli.AttendrePageAsync<ConnexionAuditeurPage>();
            // Logging out clears the stored login.
            Assert.Null(BusinessServices.SettingsService.Identifiant);
        }

        /// <summary>Les questionnaires arrivent par la synchronisation lancée à l'ouverture de l'accueil.</summary>
        private static Task QuestionnairesSynchronisesAsync() =>
            AttendreBaseAsync(async () => (await BusinessServices.QuestionnaireService.GetAllWithChildren()).Count == 2);

        /// <summary>Attend hors du fil principal (qu'un .Result bloquerait) qu'une lecture de la base rende vrai.</summary>
        private static async Task AttendreBaseAsync(Func<Task<bool>> condition)
        {
            // Evaluates the condition, checks the 15-second limit, then waits 50 ms; a condition
            // that throws fails the test at once.
            for (var fin = DateTime.UtcNow.AddSeconds(15); !await condition(); await Task.Delay(50))
                if (DateTime.UtcNow > fin) throw new TimeoutException("Attente de la base");
        }

        /// <summary>
        /// Depth-first search through the logical children, the element itself first; returns null
        /// when nothing matches, unlike Appli.Trouver, which throws.
        /// </summary>
        private static T Trouver<T>(Element e) where T : Element =>
            e as T ?? ((IElementController)e).LogicalChildren.Select(Trouver<T>).FirstOrDefault(t => t != null);
    }
}
