/*
 * Reads and writes business objects through BusinessServices against the database shared by the
 * "Appli" collection. One test reads pig types for a movement kind; the other saves a Tournee and
 * finds it again by driver, type and states.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Objets métier lus et écrits dans les tables créées par DbStructureUpdater.
    /// </summary>
    [Collection("Appli")]
    public class BusinessObjectTests : IClassFixture<BaseDeTest>
    {
        [Fact]
        public async Task TypesDePorcDeLEleveurEtDuChauffeurLusDepuisLaBase()
        {
            var types = await BusinessServices.TypePorcService.GetByTypeBonEnlevementAsync(TypeMouvementPorcs.ADepecer);

            Assert.Equal(9, types.Count);
            // OrderBy compares the labels character by character, so "Porcelets 25 kg" sorts
            // before "Porcelets 8 kg" because '2' comes before '8'; the expected array follows
            // that order.
            Assert.Equal(new[] { "Porcelets 25 kg", "Porcelets 8 kg" }, types.Where(t => t.PoidsObligatoire).Select(t => t.Libelle).OrderBy(l => l));
        }

        [Fact]
        public async Task TourneeEnregistreeSeRetrouveParChauffeurTypeEtEtat()
        {
            var tournee = BusinessServices.TourneeService.CreateObject();
            // The "N" format gives 32 hex digits with no hyphens, and the first 8 make a driver ID
            // unique to this run, so the search below finds only this Tournee even in a shared
            // database.
            tournee.IDChauffeur = "CH-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            tournee.Type = TypeTournee.Previsionnelle;
            tournee.Etat = EtatTournee.EnAttenteEnvoi;
            tournee.DateHeureCreation = DateTime.Now;
            await BusinessServices.TourneeService.SaveAsync(tournee);

            var trouvees = await BusinessServices.TourneeService.FindByChauffeurTypeAndEtatsAsync(tournee.IDChauffeur, TypeTournee.Previsionnelle, new[] { EtatTournee.EnAttenteEnvoi });

            Assert.Equal(tournee.ID, Assert.Single(trouvees).ID);
            // Same driver and state but type Realisee must return nothing, which shows the type
            // filter is applied.
            Assert.Empty(await BusinessServices.TourneeService.FindByChauffeurTypeAndEtatsAsync(tournee.IDChauffeur, TypeTournee.Realisee, new[] { EtatTournee.EnAttenteEnvoi }));
        }
    }
}
