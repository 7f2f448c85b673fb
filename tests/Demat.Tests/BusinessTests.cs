/*
 * Tests Demat.Business rules directly against the SQLite file supplied by BaseDeTest. BaseDeTest
 * is shared by the class's tests. It registers itself as IDataService only when the container has
 * none. It then runs Initialization and DbStructureUpdater, so the schema exists before the first
 * test. The tests reach the data through DataService.Instance, BusinessServices and WebServices.
 * Because of the "Appli" collection, they run one at a time alongside the tests that drive the
 * application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Demat.Business;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.Dao;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Dao;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Base SQLite dans un fichier temporaire, réglages en mémoire (l'appareil n'est pas là).
    /// </summary>
    public class BaseDeTest : DataServiceBase, IDisposable
    {
        /// <summary>
        /// A new file per fixture instance, named from a GUID in "N" form (32 hex digits without
        /// dashes), so runs and instances never share a base.
        /// </summary>
        private readonly string _chemin = Path.Combine(Path.GetTempPath(), "demat-" + Guid.NewGuid().ToString("N") + ".db");
        /// <summary>
        /// Stands in for the device settings store; LoadValue and SaveValue read and write only
        /// this dictionary.
        /// </summary>
        private readonly Dictionary<string, object> _valeurs = new Dictionary<string, object>();

        protected override string DataBasePath => _chemin;
        /// <summary>
        /// Empty here; the constructor builds the tables through
        /// DbStructureUpdater.CheckDatabaseAsync instead.
        /// </summary>
        protected override void CreateDatabase() { }
        /// <summary>
        /// File.Delete does not throw when the file is already gone.
        /// </summary>
        protected override void DropDatabaseFile() => File.Delete(_chemin);
        protected override void DeleteAllValues() => _valeurs.Clear();
        /// <summary>
        /// The unboxing cast needs the stored value to be exactly a T; an absent key gives null.
        /// </summary>
        public override T? LoadValue<T>(string key) => _valeurs.TryGetValue(key, out var v) ? (T?)v : null;
        public override string LoadValue(string key) => _valeurs.TryGetValue(key, out var v) ? (string)v : null;
        /// <summary>
        /// Saving null removes the key, so a later LoadValue returns null rather than a stale
        /// value.
        /// </summary>
        public override void SaveValue<T>(string key, T? value) { if (value.HasValue) _valeurs[key] = value.Value; else _valeurs.Remove(key); }
        public override void SaveValue(string key, string value) { if (value != null) _valeurs[key] = value; else _valeurs.Remove(key); }

        /// <summary>
        /// Set only when this instance did the registering, so Dispose removes only its own
        /// registration.
        /// </summary>
        private readonly bool _enregistree;

        /// <summary>Base neuve pour la classe de tests, retirée du conteneur à la fin (les tests de l'application lancent leur propre DataService).</summary>
        public BaseDeTest()
        {
            // An IDataService already registered (for example by the started application) is left
            // in place, and this instance is then not the container's service.
            if (!SimpleIoc.Default.IsRegistered<IDataService>())
            {
                SimpleIoc.Default.Register<IDataService>(() => this);
                _enregistree = true;
            }
            Initialization.Execute();
            // The constructor cannot await, so it blocks; GetAwaiter().GetResult() rethrows the
            // original exception instead of an AggregateException.
            new DbStructureUpdater().CheckDatabaseAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            if (_enregistree)
                SimpleIoc.Default.Unregister<IDataService>();
        }
    }

    /// <summary>
    /// Règles de Demat.Business sur lesquelles reposent les saisies, la synchronisation et les envois.
    /// </summary>
    [Collection("Appli")]
    public class BusinessTests : IClassFixture<BaseDeTest>
    {
        [Fact]
        public async Task BaseCreeeEnVersion104EtAncienneBaseMiseAJour()
        {
            var data = DataService.Instance;
            Assert.Equal(104, data.DatabaseVersion);
            // COUNT(*) on the seeded TypePorc table: creating the base must insert 9 rows.
            Assert.Equal(9, await data.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM TypePorc"));

            // Une base en version 103 n'a pas encore les colonnes SaisieDchChauffeur.
            foreach (var table in new[] { "Groupement", "GroupementHistorique", "Etape" })
                await data.ExecuteAsync($"ALTER TABLE {table} DROP COLUMN SaisieDchChauffeur");
            // Marks the base as version 103 so that the next CheckDatabaseAsync has to bring it
            // back to 104.
            data.DatabaseVersion = 103;
            await new DbStructureUpdater().CheckDatabaseAsync();

            Assert.Equal(104, data.DatabaseVersion);
            // COUNT(column) fails if the column is missing and counts only non-null values, so 0
            // shows the column was re-added and no row has a value in it.
            Assert.Equal(0, await data.ExecuteScalarAsync<int>("SELECT COUNT(SaisieDchChauffeur) FROM Groupement"));
            Assert.Equal(0, await data.ExecuteScalarAsync<int>("SELECT COUNT(SaisieDchChauffeur) FROM Etape"));

            // Une base en version 102 : Etape sans ses dernières colonnes (la vraie mise de côté), Reponse sans IsSelected.
            await data.ExecuteAsync("ALTER TABLE Etape RENAME TO EtapeGardee");
            // A bare Etape with only ID stands for the version-102 table; the updater must add its
            // missing columns.
            await data.ExecuteAsync("CREATE TABLE Etape (ID INTEGER PRIMARY KEY)");
            await data.ExecuteAsync("ALTER TABLE Reponse DROP COLUMN IsSelected");
            foreach (var table in new[] { "Groupement", "GroupementHistorique" })
                await data.ExecuteAsync($"ALTER TABLE {table} DROP COLUMN SaisieDchChauffeur");
            data.DatabaseVersion = 102;
            await new DbStructureUpdater().CheckDatabaseAsync();
            Assert.Equal(0, await data.ExecuteScalarAsync<int>("SELECT COUNT(SaisieDchChauffeur) FROM Groupement"));
            // The sum names both IDGroupement and SaisieDchChauffeur, so the query fails unless
            // the updater added both to the new Etape.
            Assert.Equal(0, await data.ExecuteScalarAsync<int>("SELECT COUNT(IDGroupement + SaisieDchChauffeur) FROM Etape"));
            // Puts the real Etape back, because the fixture's base is shared with the class's
            // other tests.
            await data.ExecuteAsync("DROP TABLE Etape");
            await data.ExecuteAsync("ALTER TABLE EtapeGardee RENAME TO Etape");
        }

        [Fact]
        public async Task BonEnregistreParSonServiceSeRelitAvecSesLots()
        {
            var service = BusinessServices.BonEnlevementService;
            var bon = service.CreateObject();
            bon.TypeBonEnlevement = TypeBonEnlevement.Abattoir;
            bon.Etat = EtatBonEnlevement.EnAttenteEnvoi;
            bon.IDBdPorcSiteChargement = "FR35ABC";
            var lot = BusinessServices.LotService.CreateObject();
            lot.IDTypePorc = 2;
            lot.NombreEleveur = 12;
            bon.Lots = new List<ILot> { lot };
            // The bon and its lot go in one call; bon.ID, read after the save, picks the row to
            // reread.
            await service.SaveWithChildDataAsync(new List<IBonEnlevement> { bon });

            var relu = await service.GetByIDWithChildrenAsync(bon.ID);
            Assert.Equal(EtatBonEnlevement.EnAttenteEnvoi, relu.Etat);
            Assert.Equal(TypeBonEnlevement.Abattoir, relu.TypeBonEnlevement);
            Assert.Equal("FR35ABC", relu.IDBdPorcSiteChargement);
            var luLot = Assert.Single(relu.Lots);
            Assert.Equal(12, luLot.NombreEleveur);
            // The lot's TypePorc is loaded from IDTypePorc 2 when reread with its children.
            Assert.Equal("Porcs charcutiers", luLot.TypePorc.Libelle);
        }

        [Fact]
        public void MotDePasseChiffrePuisDechiffre()
        {
            // The text mixes an accent with XML-special characters, so the round trip covers them
            // too.
            var chiffre = CryptographyUtils.Encrypt("Mot de passe é&<");
            Assert.NotEqual("Mot de passe é&<", chiffre);
            Assert.Equal("Mot de passe é&<", CryptographyUtils.Decrypt(chiffre));
        }

        [Fact]
        public async Task StatutHttpEnErreurDonneSonTypeDeWebServiceException()
        {
            using var serveur = new HttpListener();
            // Un port libre, pris au système (un port tiré au hasard peut être celui du serveur des tests).
            var libre = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            // Port 0 makes the system choose a free port, which is read and released just before
            // HttpListener takes it.
            libre.Start();
            var port = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            serveur.Prefixes.Add($"http://127.0.0.1:{port}/");
            serveur.Start();
            // Points every web service at this listener; Appli.ServeurAsync sets it back to the
            // test server on its next call.
            WebServiceBaseResource.UrlServeur = $"http://127.0.0.1:{port}/";

            // Each pair maps the returned HTTP status to the expected TypeErreur: 405 to
            // ApplicationObsolete, 500 to Autre.
            foreach (var (statut, attendu) in new[] { (405, TypeErreurWebService.ApplicationObsolete), (500, TypeErreurWebService.Autre) })
            {
                // Waits for the next request before the call is made, answers it with the status
                // alone and closes it, so each turn serves exactly one request.
                var reponse = serveur.GetContextAsync().ContinueWith(t => { t.Result.Response.StatusCode = statut; t.Result.Response.Close(); });
                var erreur = await Assert.ThrowsAsync<WebServiceException>(() =>
                    WebServices.BonEnlevementWebService.GetBonEnlevement("ELEVEUR1", "secret", "FR35ABC", DateTime.Today));
                // Awaited after the call so that a failure in the answering continuation surfaces
                // here.
                await reponse;
                Assert.Equal(attendu, erreur.TypeErreur);
            }
        }
    }
}
