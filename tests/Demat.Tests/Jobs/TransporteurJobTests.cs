using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.View.Views;
using Demat.View.Views.Transporteur.Chargement;
using Demat.View.Views.Transporteur.Commun;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Demat.Business.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Chauffeur chauffeur1 : accueil, profil, menu, chargement, déchargement et tournées, face au serveur du test.</summary>
    [Collection("Appli")]
    public class TransporteurJobTests
    {
        private static T Vm<T>(Page page) => (T)page.BindingContext;

        /// <summary>Connexion de chauffeur1, tuile chauffeur : accueil chauffeur ouvert et synchronisé.</summary>
        private static async Task<HomeChauffeurPage> AccueilChauffeurAsync()
        {
            var accueil = await Appli.DemarrerAsync("chauffeur1", "chauffeur");
            var avant = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<HomeChauffeurViewModel>().CamionsAffiches; // view model unique : liste d'un test précédent
            await Appli.CliquerAsync(accueil, "frame_mod_chauffeur");
            var page = await Appli.AttendrePageAsync<HomeChauffeurPage>();
            await Appli.AttendreAsync(() => Vm<HomeChauffeurViewModel>(page).CamionsAffiches is var c && c != null && c != avant);
            return page;
        }

        /// <summary>Premier camion choisi : menu principal (ou la page qu'il ouvre aussitôt).</summary>
        private static async Task<T> CamionAsync<T>(HomeChauffeurPage accueil) where T : Page
        {
            var vm = Vm<HomeChauffeurViewModel>(accueil);
            await Appli.ExecuterAsync(vm.SelectionnerCamionCommand, vm.CamionsAffiches.First());
            return await Appli.AttendrePageAsync<T>();
        }

        [Fact]
        public async Task AccueilChauffeurCamionsSynchronisesProfilModifieEtMenuPrincipal()
        {
            var accueil = await AccueilChauffeurAsync();
            Assert.Equal(new[] { "AB-123-CD", "EF-456-GH" }, Vm<HomeChauffeurViewModel>(accueil).CamionsAffiches.Select(c => c.Immatriculation).OrderBy(i => i));
            Assert.Equal(2, (await BusinessServices.CamionService.FindByChauffeurAsync("chauffeur1")).Count);

            await Appli.ExecuterAsync(Vm<HomeChauffeurViewModel>(accueil).GererProfilCommand);
            var profil = await Appli.AttendrePageAsync<GestionProfilChauffeurPage>();
            await Appli.AttendreAsync(() => Vm<GestionProfilChauffeurViewModel>(profil).MotPasse != null);
            Assert.Equal("chauffeur", Vm<GestionProfilChauffeurViewModel>(profil).MotPasse.ValeurSaisie);
            await Appli.SaisirAsync(profil, "Mot de passe :", " nouveau ");
            await Appli.CliquerAsync(profil, "Valider");
            accueil = await Appli.AttendrePageAsync<HomeChauffeurPage>();
            Assert.Equal("nouveau", CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password));

            var menu = await CamionAsync<MenuPrincipalChauffeurPage>(accueil);
            Assert.Equal("AB-123-CD", Vm<MenuPrincipalChauffeurViewModel>(menu).Camion.Immatriculation);
        }

        [Fact]
        public async Task ChargementAuSiteDeLaTourneePrevueEnvoieLeBonSigneDuChauffeur()
        {
            // Ouverture du menu : l'étape prévue AB123 est reprise (réponse par défaut : oui).
            var lieu = await CamionAsync<LieuEtapePage>(await AccueilChauffeurAsync());
            var vmLieu = Vm<LieuEtapeViewModel>(lieu);
            await Appli.AttendreAsync(() => vmLieu.LieuxAffichesRecherches?.Any(l => l.IDBdPorc == "AB123") == true);
            await Appli.SurUiAsync(() => vmLieu.LieuAfficheSelectionne = vmLieu.LieuxAffichesRecherches.First(l => l.IDBdPorc == "AB123"));
            await Appli.ExecuterAsync(vmLieu.SelectionnerLieuCommand);

            var operateur = await Appli.AttendrePageAsync<OperateurTransportPage>();
            var vmOperateur = Vm<OperateurTransportViewModel>(operateur);
            await Appli.SurUiAsync(() => vmOperateur.CritereRecherche = "Ouest");
            await Appli.ExecuterAsync(vmOperateur.RechercherOperateurTransportCommand);
            await Appli.AttendreAsync(() => vmOperateur.OperateursTransportRecherches.Count == 1);
            await Appli.SurUiAsync(() => vmOperateur.OperateurTransportSelectionne = vmOperateur.OperateursTransportRecherches[0]);
            await Appli.ExecuterAsync(vmOperateur.SelectionnerOperateurTransportCommand);

            var animaux = await Appli.AttendrePageAsync<AnimauxChargementPage>();
            var vmAnimaux = Vm<AnimauxChargementViewModel>(animaux);
            await Appli.AttendreAsync(() => vmAnimaux.TypesPorc != null && vmAnimaux.LotsSaisisChauffeur != null);
            await Appli.ExecuterAsync(vmAnimaux.AjouterLotCommand);
            await Appli.SurUiAsync(() =>
            {
                var lot = vmAnimaux.LotsSaisisChauffeur.Single();
                lot.NombreChauffeur.ValeurSaisie = "30";
                lot.TypePorc.ValeurSaisie = vmAnimaux.TypesPorc.First();
            });
            Assert.True(vmAnimaux.SaisieValide);
            Appli.Repondre(true, false); // bon abattoir ; pas complété avec l'éleveur
            await Appli.ExecuterAsync(vmAnimaux.NextButtonCommand);

            var detail = await Appli.AttendrePageAsync<DetailChargementPage>();
            var vmDetail = Vm<DetailChargementViewModel>(detail);
            await Appli.AttendreAsync(() => vmDetail.DureeChargement != null);
            await Appli.SurUiAsync(() => vmDetail.DureeChargement.ValeurSaisie = TimeSpan.FromMinutes(30));
            await Appli.ExecuterAsync(vmDetail.NextButtonCommand);

            var confirmation = await Appli.AttendrePageAsync<ConfirmationEnvoiEtapePage>();
            await Appli.AttendreAsync(() => { lock (Appli.Serveur) return Appli.Serveur.Bons.Any(b => b.Be.Element("signatureChauffeur") != null && b.Idm == "AB123"); }, 15000, "le bon envoyé");
            lock (Appli.Serveur)
            {
                var be = Appli.Serveur.Bons.Last(b => b.Be.Element("signatureChauffeur") != null);
                Assert.Equal("30", (string)be.Be.Element("nombres").Element("nombre").Element("chauffeurNombre"));
                Assert.Equal("AB-123-CD", (string)be.Be.Element("immatriculation"));
            }
            await Appli.ExecuterAsync(Vm<ConfirmationEnvoiEtapeViewModel>(confirmation).ContinuerCommand);
            await Appli.AttendrePageAsync<MenuPrincipalChauffeurPage>();
        }
    }
}
