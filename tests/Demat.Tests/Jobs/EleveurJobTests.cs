/*
 * Takes the éleveur AB123 through site management and bon entry across the app's step pages, then
 * checks the bon both in the local database and as the server received it. OuvrirSiteAsync signs
 * in and opens the site's home. SaisirEtEnvoyerAsync walks every step: a switch on the page's
 * view-model type picks the action, each step waits for the next page, and the loop stops at the
 * summary, which it validates and sends. BonRecu then finds the server's copy by site and creation
 * time. ChoisirAsync is the shared search-and-pick step used by the abattoir, groupement and
 * unloading-site pages.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.WebService;
using Demat.View.Views.Eleveur;
using Demat.ViewModel.ViewModels;
using Demat.ViewModel.ViewModels.Eleveur;
using DematServer;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Sites de l'éleveur AB123 et saisie de ses bons (abattoir, transfert) jusqu'à l'envoi au serveur.</summary>
    [Collection("Appli")]
    public class EleveurJobTests
    {
        /// <summary>
        /// Covers adding and deleting a second site, the site counters and the detail list, and
        /// fetching a bon's PDF from the server.
        /// </summary>
        [Fact]
        public async Task SitesAjoutParametrageAccueilEtDetailDesBons()
        {
            var accueil = await Appli.DemarrerAsync("AB123", "eleveur");
            await Appli.ExecuterAsync(((HomeViewModel)accueil.BindingContext).AjouterSiteCommand);
            var ajout = await Appli.AttendrePageAsync<AjoutSitePage>();
            // Typing waits until the page has loaded its IDM property, which must be non-null.
            await Appli.AttendreAsync(() => ((AjoutSiteViewModel)ajout.BindingContext).IDM != null);
            // The IDM is typed in lower case, and the saved site is then looked up as CD456.
            await Appli.SaisirAsync(ajout, "Saisissez un IDM...", "cd456");
            await Appli.SaisirAsync(ajout, "Mot de passe :", "site2");
            await Appli.CliquerAsync(ajout, "Valider");
            var eleveur = (HomeEleveurViewModel)(await Appli.AttendrePageAsync<HomeEleveurPage>()).BindingContext;
            var site = await BusinessServices.SiteChargementService.GetByIDMAsync("CD456");
            // The saved password is encrypted, and decrypting it must give back what was typed.
            Assert.Equal("site2", Demat.Business.Helpers.CryptographyUtils.Decrypt(site.Password));

            // Paramétrage : suppression du site confirmée.
            await Appli.AttendreAsync(() => eleveur.SitesAffiches?.Count == 2);
            await Appli.ExecuterAsync(eleveur.ModifierSiteCommand, eleveur.SitesAffiches.Single(s => s.IDM == "CD456"));
            var parametrage = await Appli.AttendrePageAsync<ParametrageSitePage>();
            // The answer is set before Supprimer, so the deletion prompt is confirmed.
            Appli.Repondre(true);
            await Appli.CliquerAsync(parametrage, "Supprimer");
            await Appli.AttendrePageAsync<HomeEleveurPage>();
            Assert.Null(await BusinessServices.SiteChargementService.GetByIDMAsync("CD456"));

            // Accueil du site : compteurs des bons synchronisés (le bon semé sur le serveur au moins) ; détail et PDF de l'un d'eux.
            await Appli.AttendreAsync(() => eleveur.SitesAffiches?.Count == 1);
            await Appli.ExecuterAsync(eleveur.SelectionnerSiteCommand, eleveur.SitesAffiches[0]);
            var site1 = (HomeSiteViewModel)(await Appli.AttendrePageAsync<HomeSitePage>()).BindingContext;
            // NombreTotalBons above zero means the synced bons are counted, including at least the
            // one seeded on the server.
            await Appli.AttendreAsync(() => site1.NombreTotalBons > 0);
            var bons = await BusinessServices.BonEnlevementService.FindAll();
            // The "to complete" counter must equal the number of local bons in Annonce state.
            Assert.Equal(bons.Count(b => b.Etat == EtatBonEnlevement.Annonce), site1.NombreBonsACompleter);
            // A bon with a link is one the server knows, so its PDF can be fetched.
            var bon = bons.First(b => b.TypeBonEnlevement == TypeBonEnlevement.Abattoir && !string.IsNullOrEmpty(b.Lien));
            // The detail command takes the bon's state as its parameter, and the detail list must
            // then contain this bon.
            await Appli.ExecuterAsync(site1.AfficherDetailBonEnlevementCommand, bon.Etat);
            var detail = (DetailBonViewModel)(await Appli.AttendrePageAsync<DetailBonPage>()).BindingContext;
            await Appli.AttendreAsync(() => detail.BonsEnlevementAbattoirAffiches?.Any(d => d.ID == bon.ID) == true);
            var pdf = await new HttpClient().GetByteArrayAsync(WebServiceBaseResource.UrlServeur + "get_pdf.php?lien=" + bon.Lien);
            // The first four bytes of any PDF file are "%PDF", so this checks the server returned
            // a real PDF rather than an error page.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            await Appli.ExecuterAsync(detail.SelectionnerBonEnlevementCommand, detail.BonsEnlevementAbattoirAffiches.First(d => d.ID == bon.ID));
            // Picking the bon must navigate away from the detail page, within 15 seconds.
            await Appli.AttendreAsync(() => !(Appli.PageAffichee is DetailBonPage), 15000, "l'étape du bon choisi");
        }

        /// <summary>
        /// Creates an abattoir bon through every step and checks the fields the server received. A
        /// second bon is then started from history, reusing the first bon's lots.
        /// </summary>
        [Fact]
        public async Task BonAbattoirSaisiEnregistreEtEnvoye()
        {
            var site = await OuvrirSiteAsync();
            await Appli.ExecuterAsync(site.SaisirBonAbattoirCommand);
            var choix = await Appli.AttendrePageAsync<ChoixModeSaisiePage>();
            await Appli.ExecuterAsync(((ChoixModeSaisieViewModel)choix.BindingContext).SaisirBonClassiqueCommand);
            await Appli.AttendrePageAsync<SiteProprietairePage>();

            var bon = await SaisirEtEnvoyerAsync();
            // The local bon must be in Envoye state once the confirmation page reports success.
            Assert.Equal(EtatBonEnlevement.Envoye, (await BusinessServices.BonEnlevementService.GetByIDAsync(bon.ID)).Etat);
            var recu = BonRecu(bon);
            Assert.Equal("A", (string)recu.Be.Element("typeBon"));
            Assert.Equal("ABT01", (string)recu.Be.Element("idBdporcAbattoir"));
            Assert.Equal("GRP01", (string)recu.Be.Element("idBdporcGroupement"));
            Assert.Equal("AB123", (string)recu.Be.Element("idmSiteProprietaire"));
            // The 12 pigs entered on the lots step appear as the first lot's count in the received
            // XML.
            Assert.Equal("12", (string)recu.Be.Element("lots").Element("lot").Element("lotNombre"));

            // Nouveau bon repris de l'historique : ses lots reviennent avec leur type, l'étape est valide.
            await Appli.ExecuterAsync(((ConfirmationEnvoiViewModel)Appli.PageAffichee.BindingContext).AccueilCommand);
            await Appli.AttendrePageAsync<HomeSitePage>();
            await Appli.ExecuterAsync(site.SaisirBonAbattoirCommand);
            var historique = (ChoixModeSaisieViewModel)(await Appli.AttendrePageAsync<ChoixModeSaisiePage>()).BindingContext;
            await Appli.AttendreAsync(() => historique.BonsEnlevementHistoriqueAffiches?.Count > 0);
            // The first history entry is the bon just sent, so its single lot comes back with the
            // type chosen earlier.
            await Appli.ExecuterAsync(historique.SelectionnerBonEnlevementHistoriqueCommand, historique.BonsEnlevementHistoriqueAffiches[0]);
            var lots = (NombreAnimauxViewModel)(await Appli.AttendrePageAsync<NombreAnimauxPage>()).BindingContext;
            // The lots step must become valid without any input, which proves the copied lots are
            // complete.
            await Appli.AttendreAsync(() => lots.SaisieValide, 15000, "les lots repris valides");
            Assert.Equal("Porcs charcutiers", ((ITypePorc)lots.LotsAffiches.Single().TypePorc.ValeurSaisie).Libelle);
        }

        /// <summary>
        /// Creates a transfer bon to a foreign site: a certificate is required, and the
        /// commercialisation type is chosen by hand before the shared steps.
        /// </summary>
        [Fact]
        public async Task BonTransfertSaisiEnregistreEtEnvoye()
        {
            var site = await OuvrirSiteAsync();
            await Appli.ExecuterAsync(site.SaisirBonTransfertCommand);
            var dechargement = (SiteDechargementViewModel)(await Appli.AttendrePageAsync<SiteDechargementPage>()).BindingContext;
            await ChoisirAsync(() => dechargement.CritereRecherche = "99ALL", dechargement.RechercherSiteCommand, () => dechargement.SitesAffichesRecherches,
                s => dechargement.SiteAfficheSelectionne = s, dechargement.SelectionnerSiteCommand);
            // Site étranger (IDM en 99) : certificat TRACES, puis le type de commercialisation.
            var certificat = await Appli.AttendrePageAsync<CertificatTracesPage>();
            await Appli.SaisirAsync(certificat, "entry_num_cert", "INTRA.EU.DE.2026.0001234");
            await Appli.ExecuterAsync(((CertificatTracesViewModel)certificat.BindingContext).ValiderCertificatCommand);
            var informations = await Appli.AttendrePageAsync<InformationsDechargementPage>();
            await Appli.SurUiAsync(() => Appli.Trouver<ValderelRadioButton>(informations, "Transfert").Checked = true);

            var bon = await SaisirEtEnvoyerAsync();
            var recu = BonRecu(bon);
            Assert.Equal("T", (string)recu.Be.Element("typeBon"));
            Assert.Equal("99ALL", (string)recu.Be.Element("idmSiteDestination"));
            Assert.Equal("Transfert", (string)recu.Be.Element("commercialisation"));
            // The certificate number entered earlier is sent inside the complements element.
            Assert.Equal("INTRA.EU.DE.2026.0001234", (string)recu.Be.Element("complements").Element("numeroCertificatTraces"));
        }

        /// <summary>
        /// Two refusals: adding the already-known site AB123 again, and choosing the loading site
        /// itself as the unloading site.
        /// </summary>
        [Fact]
        public async Task SiteDejaEnregistreEtDechargementSurLeSiteDeChargementSontRefuses()
        {
            var accueil = await Appli.DemarrerAsync("AB123", "eleveur");
            await Appli.ExecuterAsync(((HomeViewModel)accueil.BindingContext).AjouterSiteCommand);
            var ajout = await Appli.AttendrePageAsync<AjoutSitePage>();
            var vm = (AjoutSiteViewModel)ajout.BindingContext;
            await Appli.AttendreAsync(() => vm.IDM != null);
            await Appli.SaisirAsync(ajout, "Saisissez un IDM...", "AB123");
            await Appli.SaisirAsync(ajout, "Mot de passe :", "eleveur");
            await Appli.CliquerAsync(ajout, "Valider");
            // The duplicate is rejected with a message on the add page, not by navigation.
            await Appli.AttendreAsync(() => Appli.Affiche(ajout, "Le site AB123 est déjà pris en mémoire"));

            var site = await OuvrirSiteAsync();
            await Appli.ExecuterAsync(site.SaisirBonTransfertCommand);
            var dechargement = (SiteDechargementViewModel)(await Appli.AttendrePageAsync<SiteDechargementPage>()).BindingContext;
            await ChoisirAsync(() => dechargement.CritereRecherche = "AB123", dechargement.RechercherSiteCommand, () => dechargement.SitesAffichesRecherches,
                s => dechargement.SiteAfficheSelectionne = s, dechargement.SelectionnerSiteCommand);
            // A refused choice clears the selection, keeps the unloading page displayed and
            // creates no bon in EnCreation state for the site.
            await Appli.AttendreAsync(() => dechargement.SiteAfficheSelectionne == null);
            Assert.IsType<SiteDechargementPage>(Appli.PageAffichee);
            Assert.Empty(await BusinessServices.BonEnlevementService.FindBySiteAndEtatAsync(site.SiteChargement.ID, EtatBonEnlevement.EnCreation));
        }

        /// <summary>Connexion d'AB123 et accueil de son site (tuile élevage).</summary>
        private static async Task<HomeSiteViewModel> OuvrirSiteAsync()
        {
            // DemarrerAsync returns the home page, and its view model's éleveur command opens the
            // site home.
            var accueil = (HomeViewModel)(await Appli.DemarrerAsync("AB123", "eleveur")).BindingContext;
            await Appli.ExecuterAsync(accueil.NavigationEleveurCommand);
            return (HomeSiteViewModel)(await Appli.AttendrePageAsync<HomeSitePage>()).BindingContext;
        }

        /// <summary>Recherche comme au clavier, puis touche le premier résultat.</summary>
        private static async Task ChoisirAsync<T>(Action critere, ICommand rechercher, Func<System.Collections.Generic.IList<T>> resultats, Action<T> selectionner, ICommand choisir)
        {
            // The criterion is set on the UI thread, as if typed, because bound views observe it.
            await Appli.SurUiAsync(critere);
            await Appli.ExecuterAsync(rechercher);
            // At least one result must arrive before the first one is selected. A search with no
            // results makes this wait fail.
            await Appli.AttendreAsync(() => resultats()?.Count > 0);
            // resultats is called again here so the selection uses the current list, not one
            // captured before the search ended.
            await Appli.SurUiAsync(() => selectionner(resultats()[0]));
            await Appli.ExecuterAsync(choisir);
        }

        /// <summary>
        /// Remplit chaque étape comme au doigt jusqu'au récapitulatif, valide le bon et attend la fin de l'envoi ; rend le bon.
        /// </summary>
        private static async Task<IBonEnlevement> SaisirEtEnvoyerAsync()
        {
            Page page;
            // The lots view model is a single shared instance, so the list left by a previous bon
            // is captured here. The lots step can then wait for a fresh list instead of editing
            // stale lots.
            var lotsAvant = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<NombreAnimauxViewModel>().LotsAffiches; // vue-modèle unique : lots d'un bon précédent
            // Each pass handles the displayed page and then waits for it to change. The loop ends
            // only on the summary, so a step that never navigates times out.
            while (!((page = Appli.PageAffichee) is RecapitulatifPage))
            {
                // Acting before the page reports itself open could hit controls that are not
                // ready.
                await Appli.AttendreAsync(() => Appli.Ouverte(page));
                // Every step page must bind a view model derived from DematEleveurViewModelBase.
                // Any other page makes this cast throw.
                var vm = (DematEleveurViewModelBase)page.BindingContext;
                switch (vm)
                {
                    // Pages answered with a yes/no button move on by themselves, without a Next
                    // click.
                    case SiteProprietaireViewModel _:
                        await Appli.CliquerAsync(page, "Oui");
                        break;
                    case AbattoirViewModel a:
                        await ChoisirAsync(() => a.CritereRecherche = "Vitré", a.RechercherAbattoirCommand, () => a.AbattoirsAffichesRecherches, x => a.AbattoirAfficheSelectionne = x, a.SelectionnerAbattoirCommand);
                        break;
                    case GroupementViewModel g:
                        await ChoisirAsync(() => g.CritereRecherche = "Ouest", g.RechercherGroupementCommand, () => g.GroupementsAffichesRecherches, x => g.GroupementAfficheSelectionne = x, g.SelectionnerGroupementCommand);
                        break;
                    case UsagerAbatteurViewModel _:
                    case ContremarqueViewModel _:
                        await Appli.CliquerAsync(page, "Non");
                        break;
                    case NombreAnimauxViewModel n:
                        // Three things must hold before editing: the pig types are loaded, the lot
                        // list is a new instance (not the one captured earlier), and it has
                        // exactly one lot.
                        await Appli.AttendreAsync(() => n.TypesPorc != null && n.LotsAffiches != lotsAvant && n.LotsAffiches?.Count == 1);
                        await Appli.SurUiAsync(() =>
                        {
                            n.LotsAffiches[0].TypePorc.ValeurSaisie = n.TypesPorc.Single(t => t.Libelle == "Porcs charcutiers");
                            n.LotsAffiches[0].Nombre.ValeurSaisie = "12";
                            // The weight field is filled only when this lot shows it; otherwise it
                            // is null and skipped.
                            if (n.LotsAffiches[0].Poids != null) n.LotsAffiches[0].Poids.ValeurSaisie = "1200";
                        });
                        await SuivantAsync(page, vm);
                        break;
                    case ICAViewModel i:
                        // Aucune information à transmettre : premier bouton radio.
                        await Appli.AttendreAsync(() => i.CategoriesICA != null);
                        // The radio label depends on EstBEAbattoir: the abattoir wording for
                        // abattoir bons, the élevage wording otherwise.
                        await Appli.SurUiAsync(() => Appli.Trouver<ValderelRadioButton>(page, i.EstBEAbattoir ? "Pas d'informations à transmettre à l'abattoir" : "Pas d'informations à transmettre à l'élevage").Checked = true);
                        await SuivantAsync(page, vm);
                        break;
                    case InfoQualiteViewModel q:
                        // Dernier repas : aujourd'hui à 6 h 30.
                        await Appli.AttendreAsync(() => q.HeureDernierRepas != null);
                        // Today's date is chosen through the page's own command before the 6:30
                        // time is set.
                        await Appli.ExecuterAsync(q.SelectionnerDateCommand, q.DateAujourdhui);
                        await Appli.SurUiAsync(() => q.HeureDernierRepas.ValeurSaisie = new TimeSpan(6, 30, 0));
                        await SuivantAsync(page, vm);
                        break;
                    default:
                        // Any other step is assumed valid as it stands, so it only waits for valid
                        // input and clicks Next.
                        await SuivantAsync(page, vm);
                        break;
                }
                // The wait compares page references, and its timeout message names the step that
                // failed to move on.
                await Appli.AttendreAsync(() => Appli.PageAffichee != page, 15000, "l'étape après " + page.GetType().Name);
            }
            var recapitulatif = (RecapitulatifViewModel)page.BindingContext;
            await Appli.ExecuterAsync(recapitulatif.ValiderBECommand);
            var envoi = (ConfirmationEnvoiViewModel)(await Appli.AttendrePageAsync<ConfirmationEnvoiPage>()).BindingContext;
            // Envoye is null until the send finishes. The wait also needs EnvoiEnCours to be
            // false, and only then is the result asserted true.
            await Appli.AttendreAsync(() => envoi.Envoye != null && !envoi.EnvoiEnCours);
            Assert.True(envoi.Envoye);
            return envoi.BonEnlevement;
        }

        private static async Task SuivantAsync(Page page, DematEleveurViewModelBase vm)
        {
            // Next is clicked only once the view model reports valid input, with a 15-second limit
            // that names the page.
            await Appli.AttendreAsync(() => vm.SaisieValide, 15000, "une saisie valide sur " + page.GetType().Name);
            await Appli.CliquerAsync(page, "NextButton");
        }

        /// <summary>Le bon tel que le serveur l'a reçu (site, date de création), avec son lien et la signature de l'éleveur.</summary>
        private static Bon BonRecu(IBonEnlevement bon)
        {
            // The creation time is formatted with "s", the sortable pattern without fractions of a
            // second, so the server's bon is matched to the second. Two AB123 bons created in the
            // same second could not be told apart.
            var recu = Appli.Serveur.TrouverBon(null, "AB123", bon.DateCreation.ToString("s"));
            Assert.NotNull(recu);
            Assert.False(string.IsNullOrEmpty(recu.Lien));
            // The signature must start with the site IDM followed by a space.
            Assert.StartsWith("AB123 ", (string)recu.Be.Element("signatureEleveur"));
            return recu;
        }
    }
}
