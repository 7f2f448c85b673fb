using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business;
using Demat.Business.WebService;
using DematServer;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;
using Valderel.Core;
using Valderel.Core.Async;
using Valderel.Core.Ioc;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Le remplaçant du back office, démarré sur un port libre de 127.0.0.1, interrogé par les clients web de l'application.
    /// </summary>
    [Collection("Appli")]
    public class ServerTests
    {
        [Fact]
        public async Task ConnexionRendLeProfilEtUnMauvaisMotDePasseEstRefuse()
        {
            var serveur = ServeurDemat.Creer(new[] { "--urls", "http://127.0.0.1:0" });
            await serveur.StartAsync();
            try
            {
                SimpleIocContainer.Register();
                if (!SimpleIoc.Default.IsRegistered<IAppUpdateService>())
                    SimpleIoc.Default.Register<IAppUpdateService>(() => new VersionApplication());
                Initialization.Execute();
                WebServiceBaseResource.UrlServeur = serveur.Urls.First() + "/";

                var accepte = JObject.Parse(await WebServices.UtilisateurWebService.AuthentifierAsync("AB123", "eleveur", true));
                Assert.Equal("ELEVEUR", (string)accepte["PROFIL"]);
                Assert.Contains("MOD_ELEVAGE", accepte["RIGHTS"].Select(r => (string)r["PERIMETRE_FONCTIONNEL"]));

                // Connexion refusée : réponse vide (ConnexionViewModel affiche alors ses identifiants invalides) ; ailleurs, 403 devient l'erreur d'authentification.
                Assert.Equal("", await WebServices.UtilisateurWebService.AuthentifierAsync("AB123", "faux", true));
                var erreur = await Assert.ThrowsAsync<WebServiceException>(() => WebServices.AbattoirWebService.GetAbattoirsAsync("AB123", "faux"));
                Assert.Equal(TypeErreurWebService.Authentification, erreur.TypeErreur);
            }
            finally
            {
                await serveur.StopAsync();
            }
        }

        /// <summary>Version de l'application que les clients web envoient (rôle tenu sur le téléphone par la tête Android).</summary>
        class VersionApplication : IAppUpdateService
        {
            public string ApplicationName => "Demat";
            public string DeviceIdentifier => "test";
            public string DeviceDescription => "test";
            public Version CurrentVersion => new Version(1, 0);
            public Version MaxVersion { get; set; }
            public bool IncludePrerelease { get; set; }
            public Task CheckForUpdateAsync(IAsyncTaskCaller caller) => Task.CompletedTask;
            public Task<Version> GetLastAvailableVersionAsync() => Task.FromResult(CurrentVersion);
        }
    }
}
