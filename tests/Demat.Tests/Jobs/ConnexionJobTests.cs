using System.Threading.Tasks;
using Demat.View.Views;
using Xunit;

namespace Demat.Tests
{
    /// <summary>Démarrage, connexion par ConnexionPage et accueil, face au serveur démarré par le test.</summary>
    [Collection("Appli")]
    public class ConnexionJobTests
    {
        [Fact]
        public async Task DemarrageSansIdentifiantOuvreLaConnexion()
        {
            Assert.IsType<ConnexionPage>(await Appli.DemarrerAsync());
        }
    }
}
