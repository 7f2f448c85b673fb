using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DematServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Le remplaçant du back office, démarré sur un port libre de 127.0.0.1, interrogé comme l'application l'interroge.
    /// </summary>
    public class ServerTests
    {
        [Fact]
        public async Task ConnexionRendLeProfilEtUnMauvaisMotDePasseEstRefuse()
        {
            var serveur = ServeurDemat.Creer(new[] { "--urls", "http://127.0.0.1:0" });
            await serveur.StartAsync();
            try
            {
                using var client = new HttpClient { BaseAddress = new System.Uri(serveur.Urls.First() + "/") };
                // Corps "xmlEntree=<XML>" non encodé, comme WebServiceBase.CreateHttpContent.
                async Task<HttpResponseMessage> Poster(string adresse, string motDePasse) => await client.PostAsync(adresse,
                    new StringContent($"xmlEntree=<xmlEntree><user>AB123</user><password>{motDePasse}</password><profil>Standard</profil><version>1.0</version></xmlEntree>",
                                      Encoding.UTF8, "application/x-www-form-urlencoded"));

                var accepte = JObject.Parse(await (await Poster("authentification.php?type=get_modules", "eleveur")).Content.ReadAsStringAsync());
                Assert.Equal("ELEVEUR", (string)accepte["PROFIL"]);
                Assert.Contains("MOD_ELEVAGE", accepte["RIGHTS"].Select(r => (string)r["PERIMETRE_FONCTIONNEL"]));

                // La connexion refusée garde un PROFIL vide (ConnexionViewModel : identifiants invalides) ; les autres appels répondent 403.
                var refuse = JObject.Parse(await (await Poster("authentification.php?type=get_modules", "faux")).Content.ReadAsStringAsync());
                Assert.True(string.IsNullOrEmpty((string)refuse["PROFIL"]));
                Assert.Equal(HttpStatusCode.Forbidden, (await Poster("liste_abattoir.php", "faux")).StatusCode);
            }
            finally
            {
                await serveur.StopAsync();
            }
        }
    }
}
