using AndroidHost;
using Demat.Business.BusinessService;
using Demat.View.Views;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Démarrage sur l'appareil stand-in, comme le lanceur : MainActivity créée, OnCreate appelé.
    /// </summary>
    [Collection("Appli")]
    public class DroidTests
    {
        [Fact]
        public void LaPageDeDemarrageSuitLIdentifiantEnregistre()
        {
            // Appareil vidé, une fois fini le travail laissé par les tests précédents (une synchronisation refusée oublie l'Identifiant).
            Appli.DemarrerAsync().GetAwaiter().GetResult();
            var identifiant = BusinessServices.SettingsService.Identifiant;
            try
            {
                BusinessServices.SettingsService.Identifiant = null;
                Launcher.Start();
                Assert.IsType<ConnexionPage>(Launcher.StartPage);

                BusinessServices.SettingsService.Identifiant = "AB123";
                Launcher.Start();
                Assert.IsType<HomePage>(Launcher.StartPage);
            }
            finally
            {
                BusinessServices.SettingsService.Identifiant = identifiant;
            }
        }
    }
}
