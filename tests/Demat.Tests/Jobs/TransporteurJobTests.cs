/*
 * Drives the chauffeur screens of the app through their pages and view models, logged in as
 * chauffeur1, and checks both the local business services and what the server object held by Appli
 * has received. The helpers chain together: AccueilChauffeurAsync opens the chauffeur home,
 * CamionAsync picks the first truck, AnimauxAsync reaches the animals page with one lot,
 * ChargerAsync and DechargerAsync fill it and send, and EnvoyerAsync waits for a successful send.
 * View models come from the SimpleIoc container and stay the same instances across tests, so
 * ApresAsync waits for a property to hold a new object before the test uses it. Every write to
 * Appli.Serveur here is made under a lock on it, and the two tests that change its data directly
 * put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.View.Views;
using Demat.View.Views.Transporteur.Chargement;
using Demat.View.Views.Transporteur.Commun;
using Demat.View.Views.Transporteur.Dechargement;
using Demat.ViewModel.ViewModels.Transporteur.Dechargement;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Demat.Business.Helpers;
using System.Xml.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Chauffeur chauffeur1 : accueil, profil, menu, chargement, déchargement et tournées, face au serveur du test.</summary>
    [Collection("Appli")]
    public class TransporteurJobTests
    {
        /// <summary>
        /// Reads the page's BindingContext as the view model type T; the cast throws if the page is
        /// bound to another type.
        /// </summary>
        private static T Vm<T>(Page page) => (T)page.BindingContext;

        /// <summary>Connexion de chauffeur1 (puis l'action donnée), tuile chauffeur : accueil chauffeur ouvert et synchronisé.</summary>
        private static async Task<HomeChauffeurPage> AccueilChauffeurAsync(Func<Task> avantTuile = null)
        {
            // Starts the app with these credentials and gets its first page; the optional action
            // runs before the tile is clicked, so anything it saves is already there when the
            // chauffeur home loads.
            var accueil = await Appli.DemarrerAsync("chauffeur1", "chauffeur");
            if (avantTuile != null)
                await avantTuile();
            var avant = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<HomeChauffeurViewModel>().CamionsAffiches; // view model unique : liste d'un test précédent
            await Appli.CliquerAsync(accueil, "frame_mod_chauffeur");
            var page = await Appli.AttendrePageAsync<HomeChauffeurPage>();
            // Waits for a non-empty truck list that differs from the one read before the click, so
            // a list left by an earlier test does not end the wait early; the pattern reads the
            // property once per check.
            await Appli.AttendreAsync(() => Vm<HomeChauffeurViewModel>(page).CamionsAffiches is var c && c?.Count > 0 && c != avant);
            return page;
        }

        /// <summary>Premier camion choisi : menu principal (ou la page qu'il ouvre aussitôt).</summary>
        private static async Task<T> CamionAsync<T>(HomeChauffeurPage accueil) where T : Page
        {
            var vm = Vm<HomeChauffeurViewModel>(accueil);
            // Runs the select command with the first displayed truck; the page that appears
            // depends on the app's state, so the caller names the type to wait for.
            await Appli.ExecuterAsync(vm.SelectionnerCamionCommand, vm.CamionsAffiches.First());
            return await Appli.AttendrePageAsync<T>();
        }

        /// <summary>Tournée de collecte en cours de chauffeur1, créée à l'heure donnée, enregistrée dans la base.</summary>
        private static async Task<Demat.Business.BusinessObject.Interface.ITournee> TourneeEnCoursAsync(DateTime creation, int? idCamion = null)
        {
            // Builds a realised, in-progress tour for chauffeur1 through the tour service, without
            // the UI; idCamion stays null unless given.
            var tournee = BusinessServices.TourneeService.CreateObject();
            tournee.IDChauffeur = "chauffeur1";
            tournee.IDCamion = idCamion;
            tournee.Type = Demat.Business.BusinessObject.Interface.TypeTournee.Realisee;
            tournee.Etat = Demat.Business.BusinessObject.Interface.EtatTournee.EnCours;
            tournee.DateHeureCreation = creation;
            // Saved before returning; callers use the returned object's ID to attach steps or to
            // check later whether the tour still exists.
            await BusinessServices.TourneeService.SaveAsync(tournee);
            return tournee;
        }

        /// <summary>
        /// Checks the home: two synced trucks, an in-progress loading kept when its resume offer is
        /// cancelled, a password changed from the profile page, a forced sync whose refusal is
        /// shown, and the menu opened on the first truck.
        /// </summary>
        [Fact]
        public async Task AccueilChauffeurCamionsSynchronisesProfilModifieEtMenuPrincipal()
        {
            // Tournée de collecte du jour, un chargement fait et un autre en cours : l'accueil la reprend.
            Demat.Business.BusinessObject.Interface.IEtape enCours = null;
            // The setup runs inside AccueilChauffeurAsync before the tile is clicked, so the tour
            // and its steps exist when the home and menu read them.
            var accueil = await AccueilChauffeurAsync(async () =>
            {
                var tournee = await TourneeEnCoursAsync(DateTime.Now);
                // Two loading steps at AB123, first finished then in progress; enCours ends
                // holding the last one created, the in-progress step checked below.
                foreach (var etat in new[] { Demat.Business.BusinessObject.Interface.EtatEtape.Termine, Demat.Business.BusinessObject.Interface.EtatEtape.EnCours })
                {
                    enCours = BusinessServices.EtapeService.CreateObject();
                    enCours.IDTournee = tournee.ID;
                    enCours.Type = Demat.Business.BusinessObject.Interface.TypeEtape.Chargement;
                    enCours.Etat = etat;
                    enCours.IDBdPorcSite = "AB123";
                    await BusinessServices.EtapeService.SaveAsync(enCours);
                }
            });
            // Plates are sorted before comparing, so only the set of displayed trucks is checked,
            // not their order.
            Assert.Equal(new[] { "AB-123-CD", "EF-456-GH" }, Vm<HomeChauffeurViewModel>(accueil).CamionsAffiches.Select(c => c.Immatriculation).OrderBy(i => i));
            // The local truck service also holds exactly two trucks for chauffeur1.
            Assert.Equal(2, (await BusinessServices.CamionService.FindByChauffeurAsync("chauffeur1")).Count);

            // Annuler à la reprise du chargement en cours, proposée par le menu, le laisse en cours ; retour à l'accueil.
            Android.App.AlertDialog.Answers.Enqueue((int)Android.Content.DialogButtonType.Neutral);
            // Choosing the truck opens the menu, which raises the resume dialog that takes the
            // Neutral answer queued just above.
            await CamionAsync<MenuPrincipalChauffeurPage>(accueil);
            // An empty answer queue shows the dialog was shown and answered before the step is
            // checked.
            await Appli.AttendreAsync(() => Android.App.AlertDialog.Answers.IsEmpty);
            await Appli.AttendreReposAsync();
            // With ?., a step that was deleted gives null and fails the equality instead of
            // throwing.
            Assert.Equal(Demat.Business.BusinessObject.Interface.EtatEtape.EnCours, (await BusinessServices.EtapeService.GetByIDAsync(enCours.ID))?.Etat);
            await Appli.RetourAsync();
            // The home page is fetched again after going back, and that page is used from here on.
            accueil = await Appli.AttendrePageAsync<HomeChauffeurPage>();

            await Appli.ExecuterAsync(Vm<HomeChauffeurViewModel>(accueil).GererProfilCommand);
            var profil = await Appli.AttendrePageAsync<GestionProfilChauffeurPage>();
            // MotPasse is filled after the page opens, so the test waits for it before reading the
            // current password.
            await Appli.AttendreAsync(() => Vm<GestionProfilChauffeurViewModel>(profil).MotPasse != null);
            Assert.Equal("chauffeur", Vm<GestionProfilChauffeurViewModel>(profil).MotPasse.ValeurSaisie);
            // Typed with spaces around it; the check below expects the stored value without them.
            await Appli.SaisirAsync(profil, "Mot de passe :", " nouveau ");
            await Appli.CliquerAsync(profil, "Valider");
            accueil = await Appli.AttendrePageAsync<HomeChauffeurPage>();
            // The settings keep the password encrypted; decrypting it must give the trimmed entry.
            Assert.Equal("nouveau", CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password));
            // Synchronisation forcée refusée par le serveur (le mot de passe n'y a pas changé) : l'erreur est montrée.
            await Appli.AttendreReposAsync();
            // Yes for the confirmation the forced sync asks; the wait after the command ends once
            // the dialog answers are all used.
            Appli.Repondre(true);
            await Appli.ExecuterAsync(Vm<HomeChauffeurViewModel>(accueil).SynchronisationForceeCommand);
            await Appli.AttendreAsync(() => Android.App.AlertDialog.Answers.IsEmpty);

            // The home is still usable after the error; the menu is bound to the first displayed
            // truck, expected to be AB-123-CD.
            var menu = await CamionAsync<MenuPrincipalChauffeurPage>(accueil);
            Assert.Equal("AB-123-CD", Vm<MenuPrincipalChauffeurViewModel>(menu).Camion.Immatriculation);
        }

        /// <summary>
        /// Fait l'action puis attend que la valeur lue soit un nouvel objet : les view models sont uniques et gardent
        /// l'état d'un passage précédent jusqu'à ce que la page rouverte les recharge.
        /// </summary>
        private static async Task<T> ApresAsync<T>(Func<T> lire, Func<Task> action) where T : class
        {
            // The old value is read through Appli.SurUiAsync before the action, so it is the value
            // the action is expected to replace.
            var avant = await Appli.SurUiAsync(lire);
            await action();
            T apres = null;
            // With T only constrained to class, != is a reference comparison: a newly created
            // object counts as new even if equal in content, and null keeps waiting; apres is set
            // inside the predicate so the last value read is returned.
            await Appli.AttendreAsync(() => (apres = lire()) != null && apres != avant);
            return apres;
        }

        /// <summary>Fait l'action qui ouvre la confirmation d'envoi de l'étape et attend la fin de l'envoi, réussi.</summary>
        private static async Task<ConfirmationEnvoiEtapePage> EnvoyerAsync(Func<Task> action)
        {
            // Fetched before the action so its current BonsEnlevementAEnvoyer can serve as the old
            // value in ApresAsync.
            var vm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfirmationEnvoiEtapeViewModel>();
            await ApresAsync(() => vm.BonsEnlevementAEnvoyer, action);
            // EnvoiEnCours going false marks the end of the send, and Envoye must then be true, so
            // a failed send stops the test here.
            await Appli.AttendreAsync(() => !vm.EnvoiEnCours);
            Assert.True(vm.Envoye);
            return await Appli.AttendrePageAsync<ConfirmationEnvoiEtapePage>();
        }

        /// <summary>
        /// Chargement à l'étape prévue AB123 (reprise proposée à l'ouverture du menu, réponse par défaut : oui), ou depuis
        /// le menu au lieu cherché, 30 coches ajoutées par le chauffeur, envoi ; rend la page de confirmation.
        /// </summary>
        private static async Task<ConfirmationEnvoiEtapePage> ChargerAsync(string lieu = null)
        {
            var vmAnimaux = await AnimauxAsync(lieu);
            await Appli.SurUiAsync(() =>
            {
                // Single holds because AnimauxAsync added exactly one lot; count and first pig
                // type are set on the UI thread.
                var lot = vmAnimaux.LotsSaisisChauffeur.Single();
                lot.NombreChauffeur.ValeurSaisie = "30";
                lot.TypePorc.ValeurSaisie = vmAnimaux.TypesPorc.First();
            });
            // Thirty animals and a type make the entry valid; this catches a validation change
            // before the next command.
            Assert.True(vmAnimaux.SaisieValide);
            Appli.Repondre(true, false); // bon abattoir ; pas complété avec l'éleveur

            // DureeChargement becomes a new object once the detail page loads, so it marks the
            // move from the animals page.
            var vmDetail = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<DetailChargementViewModel>();
            var duree = await ApresAsync(() => vmDetail.DureeChargement, () => Appli.ExecuterAsync(vmAnimaux.NextButtonCommand));
            // Thirty minutes set on the duration object returned by the wait.
            await Appli.SurUiAsync(() => duree.ValeurSaisie = TimeSpan.FromMinutes(30));
            return await EnvoyerAsync(() => Appli.ExecuterAsync(vmDetail.NextButtonCommand));
        }

        /// <summary>Lieu (AB123 au démarrage, sinon cherché depuis le menu) et opérateur choisis : page des animaux, un lot ajouté.</summary>
        private static async Task<AnimauxChargementViewModel> AnimauxAsync(string lieu = null)
        {
            // With no lieu, the app is started fresh and choosing the truck lands on the place
            // page for the planned step AB123; otherwise the caller must already be on the main
            // menu, from which loading starts and the place is searched.
            var vmLieu = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LieuEtapeViewModel>();
            if (lieu == null)
            {
                var accueil = await AccueilChauffeurAsync();
                await ApresAsync(() => vmLieu.LieuxAffichesRecherches, () => CamionAsync<LieuEtapePage>(accueil));
                lieu = "AB123";
            }
            else
            {
                var vmMenu = Vm<MenuPrincipalChauffeurViewModel>(await Appli.AttendrePageAsync<MenuPrincipalChauffeurPage>());
                await ApresAsync(() => vmLieu.LieuxAffichesRecherches, () => Appli.ExecuterAsync(vmMenu.SaisirChargementCommand));
                await Appli.SurUiAsync(() => vmLieu.CritereRecherche = lieu);
                await Appli.ExecuterAsync(vmLieu.RechercherLieuCommand);
            }
            // Waits until the displayed places contain the wanted site, then selects that entry.
            await Appli.AttendreAsync(() => vmLieu.LieuxAffichesRecherches.Any(l => l.IDBdPorc == lieu));
            await Appli.SurUiAsync(() => vmLieu.LieuAfficheSelectionne = vmLieu.LieuxAffichesRecherches.First(l => l.IDBdPorc == lieu));

            var vmOperateur = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<OperateurTransportViewModel>();
            await ApresAsync(() => vmOperateur.OperateursTransportRecherches, () => Appli.ExecuterAsync(vmLieu.SelectionnerLieuCommand));
            // Search text for the transport operator; Single below requires exactly one result.
            await Appli.SurUiAsync(() => vmOperateur.CritereRecherche = "Ouest");
            var operateurs = await ApresAsync(() => vmOperateur.OperateursTransportRecherches, () => Appli.ExecuterAsync(vmOperateur.RechercherOperateurTransportCommand));
            await Appli.SurUiAsync(() => vmOperateur.OperateurTransportSelectionne = operateurs.Single());

            var vmAnimaux = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<AnimauxChargementViewModel>();
            // Choosing the operator opens the animals page, whose lot list becomes a new object;
            // one lot is then added by command.
            await ApresAsync(() => vmAnimaux.LotsSaisisChauffeur, () => Appli.ExecuterAsync(vmOperateur.SelectionnerOperateurTransportCommand));
            await Appli.ExecuterAsync(vmAnimaux.AjouterLotCommand);
            await Appli.AttendreAsync(() => vmAnimaux.LotsSaisisChauffeur.Count == 1);
            return vmAnimaux;
        }

        /// <summary>Bon de chauffeur1 reçu par le serveur pour AB123 (le dernier), ou null.</summary>
        private static XElement BonEnvoye()
        {
            // Reads Bons under the lock on the server object; keeps only bonds for AB123 carrying
            // a chauffeur signature and returns the Be element of the last one, or null when none
            // match.
            lock (Appli.Serveur)
                return Appli.Serveur.Bons.LastOrDefault(b => b.Be.Element("signatureChauffeur") != null && b.Idm == "AB123")?.Be;
        }

        /// <summary>
        /// Loads at the planned site, checks the XML bond received by the server, then deletes the
        /// menu's tour while a second, newer tour exists.
        /// </summary>
        [Fact]
        public async Task ChargementAuSiteDeLaTourneePrevueEnvoieLeBonSigneDuChauffeur()
        {
            // The last matching bond before loading, possibly from an earlier test; only a
            // different bond ends the wait below.
            var avant = BonEnvoye();
            var confirmation = await ChargerAsync();
            await Appli.AttendreAsync(() => BonEnvoye() != avant, 15000, "le bon envoyé");
            Assert.Equal("30", (string)BonEnvoye().Element("nombres").Element("nombre").Element("chauffeurNombre"));
            Assert.Equal("AB-123-CD", (string)BonEnvoye().Element("immatriculation"));
            Assert.Equal("FR", (string)BonEnvoye().Element("paysSiteEngraisseur")); // pays de l'étape prévue
            await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(confirmation).ContinuerCommand);
            var menu = await Appli.AttendrePageAsync<MenuPrincipalChauffeurPage>();
            var vmMenu = Vm<MenuPrincipalChauffeurViewModel>(menu);
            // Waits for the menu to allow unloading, which follows the finished loading.
            await Appli.AttendreAsync(() => vmMenu.SaisieDechargementAutorisee);

            // Une autre tournée en cours, plus récente : la suppression depuis le menu retire la tournée du menu, pas l'autre.
            var autre = await TourneeEnCoursAsync(DateTime.Now.AddHours(1), vmMenu.Camion.ID);
            var tournee = vmMenu.Tournee;
            // Yes to the delete confirmation.
            Appli.Repondre(true);
            await Appli.ExecuterAsync(vmMenu.DeleteTourneeCommand);
            // The menu's Tournee becoming null marks the deletion; the service then no longer
            // finds it, while the other tour remains.
            await Appli.AttendreAsync(() => vmMenu.Tournee == null, 15000, "la tournée retirée du menu");
            Assert.Null(await BusinessServices.TourneeService.GetByIDAsync(tournee.ID));
            Assert.NotNull(await BusinessServices.TourneeService.GetByIDAsync(autre.ID));
        }
    
        /// <summary>
        /// A site identifier typed on a lot links it to the first of two matching server bonds;
        /// with the server refusing, a second entry leaves the animals page shown.
        /// </summary>
        [Fact]
        public async Task IdentifiantSaisiSurUnLotLieAuPremierBonProposeOuErreurDuServeurMontree()
        {
            var vmAnimaux = await AnimauxAsync();
            var lot = vmAnimaux.LotsSaisisChauffeur.Single();
            // Deux bons signés de l'éleveur CD456 : le premier proposé est choisi (réponse par défaut : OK).
            DematServer.Bon[] bons;
            // The server's user record is kept so its password can be changed mid-test and put
            // back in finally.
            var chauffeur = Appli.Serveur.Utilisateurs.Single(u => u.Identifiant == "chauffeur1");
            var motDePasse = chauffeur.MotDePasse;
            lock (Appli.Serveur)
            {
                // Two type-A bonds for CD456 with a breeder signature, each with a fresh link from
                // DematServer.Donnees.NouveauLien.
                bons = new[] { "2026-12-15T06:00:00", "2026-12-16T06:00:00" }.Select(quand => new DematServer.Bon { Lien = DematServer.Donnees.NouveauLien(),
                    Be = new XElement("be", new XElement("typeBon", "A"), new XElement("quand", quand), new XElement("paysSiteEngraisseur", "FR"),
                        new XElement("idmSiteEngraisseur", "CD456"), new XElement("signatureEleveur", "CD456")) }).ToArray();
                // Added under the lock; the array is kept so exactly these bonds are removed
                // afterwards.
                Appli.Serveur.Bons.AddRange(bons);
            }
            try
            {
                await Appli.SurUiAsync(() => lot.IDM.ValeurSaisie = "CD456");
                // IDBonEnlevement is set some time after the entry, hence the wait.
                await Appli.AttendreAsync(() => lot.IDBonEnlevement != null, 15000, "le lot lié au bon");

                // Serveur qui refuse (mot de passe changé) : l'erreur est montrée et la page reste.
                lock (Appli.Serveur)
                    chauffeur.MotDePasse = "change";
                // Changing the identifier starts a new lookup, which the server refuses with the
                // changed password; the animals page must stay shown.
                await Appli.SurUiAsync(() => lot.IDM.ValeurSaisie = "AB123");
                await Appli.AttendreReposAsync();
                Assert.IsType<AnimauxChargementPage>(Appli.PageAffichee);
            }
            finally
            {
                lock (Appli.Serveur)
                {
                    chauffeur.MotDePasse = motDePasse;
                    // Runs even when an assert failed: restores the password so later logins work,
                    // and removes the bonds this test added.
                    Appli.Serveur.Bons.RemoveAll(bons.Contains);
                }
            }
        }

        /// <summary>Après le chargement, déchargement au lieu cherché : 30 animaux comptés.</summary>
        private static async Task<AnimauxDechargementViewModel> DechargerAsync(string lieu)
        {
            // Runs a full loading at AB123 first, then continues from its confirmation to the
            // menu.
            await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(await ChargerAsync()).ContinuerCommand);
            var vmMenu = Vm<MenuPrincipalChauffeurViewModel>(await Appli.AttendrePageAsync<MenuPrincipalChauffeurPage>());
            await Appli.AttendreAsync(() => vmMenu.SaisieDechargementAutorisee);
            var vmLieu = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LieuEtapeViewModel>();
            await ApresAsync(() => vmLieu.LieuxAffichesRecherches, () => Appli.ExecuterAsync(vmMenu.SaisirDechargementCommand));
            await Appli.SurUiAsync(() => vmLieu.CritereRecherche = lieu);
            await Appli.ExecuterAsync(vmLieu.RechercherLieuCommand);
            // Un site par son identifiant, un camion par sa plaque.
            await Appli.AttendreAsync(() => vmLieu.LieuxAffichesRecherches.Any(l => l.IDBdPorc == lieu || l.NomLieu == lieu));
            await Appli.SurUiAsync(() => vmLieu.LieuAfficheSelectionne = vmLieu.LieuxAffichesRecherches.First(l => l.IDBdPorc == lieu || l.NomLieu == lieu));

            var vmAnimaux = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<AnimauxDechargementViewModel>();
            // Selecting the place opens the unloading animals page, whose lot list becomes a new
            // object holding exactly one lot to count.
            var lots = await ApresAsync(() => vmAnimaux.LotsSaisisChauffeur, () => Appli.ExecuterAsync(vmLieu.SelectionnerLieuCommand));
            await Appli.SurUiAsync(() => lots.Single().NombreChauffeur.ValeurSaisie = "30");
            Assert.True(vmAnimaux.SaisieValide);
            return vmAnimaux;
        }

        /// <summary>
        /// Unloading at the site the animals were loaded from is refused: Next returns to the place
        /// page and the sent bond has no unloading part.
        /// </summary>
        [Fact]
        public async Task DechargementAuSiteDeChargementRefuseRetourAuLieu()
        {
            await Appli.ExecuterAsync((await DechargerAsync("AB123")).NextButtonCommand);
            await Appli.AttendrePageAsync<LieuEtapePage>();
            // BonEnvoye still gives the loading bond, so a missing dechargement element shows no
            // unloading was sent.
            Assert.Null(BonEnvoye().Element("dechargement"));
            // Le lieu cherché et choisi est parmi les recherches récentes de l'étape de déchargement rouverte.
            var vmLieu = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LieuEtapeViewModel>();
            await Appli.AttendreAsync(() => vmLieu.LieuxAffichesHistorique.Any(l => l.IDBdPorc == "AB123"));
        }

        [Fact]
        public async Task DechargementDansUnCamionGardeLesMortsDeclaresSurUnLotCompteAZero()
        {
            // Un camion n'a pas d'identifiant de site : l'écran des animaux s'ouvre quand même.
            var lot = (await DechargerAsync("XY-123-ZZ")).LotsSaisisChauffeur.Single();
            await Appli.SurUiAsync(() => lot.NombreChauffeur.ValeurSaisie = "0");
            // The dead-animal popup is pushed directly with the lot, on the UI thread, through
            // Rg.Plugins.Popup's PushPopupAsync.
            await Appli.SurUiAsync(() => Appli.PageAffichee.Navigation.PushPopupAsync(new PopupDchPage(lot)));
            var popup = await Appli.AttendrePageAsync<PopupDchPage>();
            // Two dead typed in the field NombreMort1 and validated; the popup closes back to the
            // animals page.
            await Appli.SaisirAsync(popup, "NombreMort1", "2");
            await Appli.CliquerAsync(popup, "button_valider");
            await Appli.AttendrePageAsync<AnimauxDechargementPage>();
            // The deaths stay on the lot even though its counted number is zero.
            Assert.Equal(2, lot.Nombre.NombreMorts);
        }

        /// <summary>
        /// Unloads at ABT01 with a grouping and trading set, forces a refused final send through a
        /// late pickup time, then fixes the step time, sends, and reaches tour validation.
        /// </summary>
        [Fact]
        public async Task DechargementALAbattoirCamionVideEnvoieLeBonPuisOuvreLaValidationDeLaTournee()
        {
            var vmAnimaux = await DechargerAsync("ABT01");

            // Bon abattoir sans groupement déchargé à l'abattoir : groupement cherché et choisi, puis commercialisation.
            var vmGroupement = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<GroupementParChauffeurViewModel>();
            // Next on the animals page opens the grouping search; the search text must match
            // exactly one grouping.
            await ApresAsync(() => vmGroupement.GroupementsAffichesRecherches, () => Appli.ExecuterAsync(vmAnimaux.NextButtonCommand));
            await Appli.SurUiAsync(() => vmGroupement.CritereRecherche = "Ouest");
            var groupements = await ApresAsync(() => vmGroupement.GroupementsAffichesRecherches, () => Appli.ExecuterAsync(vmGroupement.RechercherGroupementCommand));
            await Appli.SurUiAsync(() => vmGroupement.GroupementAfficheSelectionne = groupements.Single());
            await Appli.ExecuterAsync(vmGroupement.SelectionnerGroupementCommand);
            var vmInformations = Vm<InformationsDechargementParChauffeurViewModel>(await Appli.AttendrePageAsync<InformationsDechargementParChauffeurPage>());
            // Negoce is set before Next, which opens the send confirmation for the acceptance.
            await Appli.SurUiAsync(() => vmInformations.Negoce = true);
            var acceptation = await EnvoyerAsync(() => Appli.ExecuterAsync(vmInformations.NextButtonCommand));

            // Acceptation envoyée, puis détail : camion vide, envoi final et validation de la tournée.
            // Bon daté par l'éleveur d'un enlèvement plus tardif que le déchargement : refusé, la tournée reste en cours.
            var bon = (await BusinessServices.BonEnlevementService.FindByIDEtapeDechargementAsync(Vm<ConfirmationEnvoiEtapeViewModel>(acceptation).Etape.ID)).Single();
            bon.DateHeureEnlevement = DateTime.Now.AddHours(1);
            await BusinessServices.BonEnlevementService.SaveAsync(bon);
            var vmDetail = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<DetailDechargementViewModel>();
            // Continuing opens the unloading detail; its Commentaire becoming a new object marks
            // the page loaded.
            await ApresAsync(() => vmDetail.Commentaire, () => Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(acceptation).ContinuerCommand));
            await Appli.SurUiAsync(() => vmDetail.CamionVide = true);
            await Appli.ExecuterAsync(vmDetail.NextButtonCommand);
            await Appli.AttendreReposAsync();
            // After the refusal the detail page stays shown and the tour stays in progress.
            Assert.IsType<DetailDechargementPage>(Appli.PageAffichee);
            Assert.Equal(Demat.Business.BusinessObject.Interface.EtatTournee.EnCours, (await BusinessServices.TourneeService.GetByIDAsync(vmDetail.Tournee.ID)).Etat);
            // Putting the step time at the bond's pickup time removes the conflict, so the next
            // send goes through EnvoyerAsync.
            await Appli.SurUiAsync(() => vmDetail.SetDateHeureEtapeAsync(bon.DateHeureEnlevement));
            var fin = await EnvoyerAsync(() => Appli.ExecuterAsync(vmDetail.NextButtonCommand));
            // The last AB123 bond now holds the unloading data: truck empty, owner site and
            // grouping.
            Assert.Equal("1", (string)BonEnvoye().Element("camionVideApresChargement"));
            Assert.Equal("ABT01", (string)BonEnvoye().Element("idmSiteProprietaire"));
            Assert.Equal("GRP01", (string)BonEnvoye().Element("idBdporcGroupement"));
            Assert.NotNull(BonEnvoye().Element("dechargement"));
            await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(fin).ContinuerCommand);
            // Continuing from the final confirmation opens the tour validation page.
            await Appli.AttendrePageAsync<ConsultationValidationTourneePage>();
        }

        /// <summary>
        /// Two loadings, then the tour is consulted and validated; the server must receive both
        /// sites in order and have no planned tours left.
        /// </summary>
        [Fact]
        public async Task TourneeEnCoursConsulteeValideeEtEnvoyee()
        {
            List<System.Text.Json.Nodes.JsonObject> prevues;
            // A copy of the planned tours, restored in finally since validation empties the list.
            lock (Appli.Serveur)
                prevues = Appli.Serveur.TourneesPrevues.ToList();
            try
            {
                // Deux chargements, à AB123 puis à CD456 : deux étapes envoyées dans leur ordre.
                await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(await ChargerAsync()).ContinuerCommand);
                // Second loading started from the menu, at the site found by searching CD456.
                await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(await ChargerAsync("CD456")).ContinuerCommand);
                var vmMenu = Vm<MenuPrincipalChauffeurViewModel>(await Appli.AttendrePageAsync<MenuPrincipalChauffeurPage>());
                await Appli.ExecuterAsync(vmMenu.ConsulterTourneeEnCoursCommand);
                var consultation = await Appli.AttendrePageAsync<ConsultationValidationTourneePage>();
                var vmConsultation = Vm<ConsultationValidationTourneeViewModel>(consultation);
                // DetailsTournee is filled after the page opens; ?. keeps the wait false while it
                // is null.
                await Appli.AttendreAsync(() => vmConsultation.DetailsTournee?.Count > 0);
                await Appli.ExecuterAsync(vmConsultation.NextButtonCommand);

                var confirmation = await Appli.AttendrePageAsync<ConfirmationValidationTourneePage>();
                // The count is read under the lock inside the predicate.
                await Appli.AttendreAsync(() => { lock (Appli.Serveur) return Appli.Serveur.TourneesPrevues.Count == 0; }, 15000, "la tournée validée");
                lock (Appli.Serveur)
                {
                    var (chauffeur, tournee) = Appli.Serveur.TourneesValidees.Last();
                    Assert.Equal("chauffeur1", chauffeur);
                    Assert.Equal("GRP01", (string)tournee.Element("qui"));
                    // Each site with its order value, both read as strings, compared in document
                    // order.
                    Assert.Equal(new[] { ("AB123", "0"), ("CD456", "1") }, tournee.Elements("tournee").Select(e => ((string)e.Element("idmSite"), (string)e.Element("ordre"))));
                    Assert.Equal("FR", (string)tournee.Element("tournee").Element("paysSite"));
                }
                // Retour à l'accueil, une fois l'envoi fini, attendu jusqu'à ses camions rechargés (le test suivant redémarre l'application).
                await Appli.AttendreAsync(() => !Vm<ConfirmationValidationTourneeViewModel>(confirmation).EnvoiEnCours);
                var vmAccueil = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<HomeChauffeurViewModel>();
                // The home's truck list becoming a new object shows the trucks were reloaded
                // before the next test restarts the app.
                await ApresAsync(() => vmAccueil.CamionsAffiches, () => Appli.ExecuterAsync(Vm<ConfirmationValidationTourneeViewModel>(confirmation).AccueilCommand));
                Assert.IsType<HomeChauffeurPage>(Appli.PageAffichee);
            }
            finally
            {
                lock (Appli.Serveur)
                {
                    // Clear then AddRange under one lock puts back exactly the planned tours
                    // copied at the start.
                    Appli.Serveur.TourneesPrevues.Clear();
                    Appli.Serveur.TourneesPrevues.AddRange(prevues);
                }
            }
        }
    }
}
