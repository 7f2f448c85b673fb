/*
 * Checks that Launcher.Start opens ConnexionPage when no Identifiant is saved and HomePage once
 * one is. Between starts it waits for queued main-looper work and for the sync service to go idle,
 * and it puts the saved Identifiant back at the end.
 */
using System;
using System.Threading;
using Android.OS;
using AndroidHost;
using Demat.Business;
using Demat.Business.BusinessService;
using Demat.View.Views;
using Valderel.Core.Async;
using Xunit;

namespace Demat.Tests
{
    /// <summary>
    /// Démarrage sur l'appareil stand-in, comme le lanceur : MainActivity créée, OnCreate appelé.
    /// </summary>
    [Collection("Services partagés")]
    public class DroidTests
    {
        [Fact]
        public void LaPageDeDemarrageSuitLIdentifiantEnregistre()
        {
            // Services enregistrés comme au réveil par l'alarme, sans démarrer l'application.
            Valderel.Core.Ioc.SimpleIocContainer.Register();
            Valderel.Core.Forms.Droid.FormsDroid.InitCore();
            Initialization.Execute();
            // Lets earlier work finish before the current Identifiant is read, so the value
            // restored later is the settled one.
            AttendreLaFinDuTravailEnCours();
            var identifiant = BusinessServices.SettingsService.Identifiant;
            try
            {
                BusinessServices.SettingsService.Identifiant = null;
                Launcher.Start();
                Assert.IsType<ConnexionPage>(Launcher.StartPage);
                // Drains the first start's work before changing Identifiant, so that work does not
                // run under the second value.
                AttendreLaFinDuTravailEnCours();

                BusinessServices.SettingsService.Identifiant = "AB123";
                Launcher.Start();
                Assert.IsType<HomePage>(Launcher.StartPage);
            }
            finally
            {
                // Runs in finally, so the original Identifiant is restored even when an assertion
                // fails.
                AttendreLaFinDuTravailEnCours();
                BusinessServices.SettingsService.Identifiant = identifiant;
            }
        }

        /// <summary>Ce que d'autres démarrages ont laissé en cours (fil principal, synchronisation) se termine.</summary>
        private static void AttendreLaFinDuTravailEnCours()
        {
            var sync = (IAsyncTask)BusinessServices.SyncService;
            // Polls every 100 ms, with a 20 s deadline.
            for (var fin = DateTime.UtcNow.AddSeconds(20); ; Thread.Sleep(100))
            {
                using (var vide = new ManualResetEventSlim())
                {
                    // Posting Set to the main looper and waiting on it means everything queued on
                    // the main thread before it has run.
                    new Handler(Looper.MainLooper).Post(vide.Set);
                    vide.Wait();
                }
                // Past the deadline it returns without throwing, even if sync is still busy.
                if (!sync.IsBusy || DateTime.UtcNow > fin)
                    return;
            }
        }
    }
}
