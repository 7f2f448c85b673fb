/*
 * Checks a remote update service for a newer build of the app and, on Android, can download the
 * package and open it for installation. CheckForUpdateAsync and GetLastAvailableVersionAsync both
 * go through FindUpdateInformationsAsync. That method sends the application name, current version,
 * prerelease flag and optional MaxVersion to the RechercherMaj API, and gets back a version string
 * and a download URL. CheckForUpdateAsync registers its work with the caller's async-task
 * registry, asks the user before downloading, and holds a screen wake lock while the file
 * downloads. It then opens the saved file with an install intent.
 */
#region Imports

using Android.Content;
using Android.OS;
using Valderel.Core.Async;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

#endregion

namespace Valderel.Core.Forms.Droid.Networking
{
    public class AppUpdateServiceAndroid : IAppUpdateService
    {
        public string ApplicationName { get; }
        public string DeviceIdentifier { get; }
        public string DeviceDescription { get; }
        public Version CurrentVersion { get; }
        /// <summary>
        /// Optional upper bound sent as VersionMax; when null the argument is left out of the
        /// request entirely.
        /// </summary>
        public Version MaxVersion { get; set; }
        /// <summary>
        /// Sent as VersionPreliminaire through bool.ToString, so the service receives "True" or
        /// "False".
        /// </summary>
        public bool IncludePrerelease { get; set; }

        public AppUpdateServiceAndroid(string applicationName, string deviceIdentifier, string deviceDescription, Version version)
        {
            this.ApplicationName = applicationName;
            this.DeviceIdentifier = deviceIdentifier;
            this.DeviceDescription = deviceDescription;
            this.CurrentVersion = version;
        }

        /// <summary>
        /// Every outcome goes to the user through MessageService, not to the caller: an exception
        /// from the lookup, the download or the install intent ends in an error message, and the
        /// method then returns normally.
        /// </summary>
        public async Task CheckForUpdateAsync(IAsyncTaskCaller caller)
        {
            try
            {
                // The task is registered only for the length of the lookup, and the finally block
                // removes it whether or not the request throws.
                var task = new GenericAsyncTask(GenericAsyncTaskType.Task, true);
                Resultat resRechercheMaj;
                try
                {
                    caller.RegisterAsyncTask(task);
                    resRechercheMaj = await FindUpdateInformationsAsync();
                }
                finally
                {
                    caller.UnregisterAsyncTask(task);
                }

                // A reply with a blank URL means "up to date", whatever its version field says.
                if (string.IsNullOrWhiteSpace(resRechercheMaj.Url))
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(FormsResources.ApplicationAJour);
                }
                else
                {
                    // Version parsing throws on a malformed string from the service, which lands
                    // in the outer catch as an error message.
                    var availableVersion = new Version(resRechercheMaj.Version);
                    var rep = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, string.Format(FormsResources.MiseAjourApplicationDisponible, resRechercheMaj.Version), null);

                    // Télécharge la mise à jour
                    if (rep == QuestionResult.Yes)
                    {
                        var downloadDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                        // The file name is the last segment of the URL path. For example, a URL
                        // ending in /app/Foo.apk is saved as Foo.apk in the public Downloads
                        // folder.
                        string destination = Path.Combine(downloadDir.AbsolutePath, Path.GetFileName(new Uri(resRechercheMaj.Url).AbsolutePath));
                        var downloadTask = new DownloadTask(resRechercheMaj.Url, destination);

                        // The wake lock keeps the screen on during the download. The finally block
                        // releases it and unregisters the download task, so a failed download
                        // leaves neither one behind.
                        var powerManager = (PowerManager)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService(Context.PowerService);
                        var wl = powerManager.NewWakeLock(WakeLockFlags.ScreenBright, "Downaload");
                        try
                        {
                            wl.Acquire();
                            caller.RegisterAsyncTask(downloadTask);
                            await downloadTask.ExecuterAsync();
                        }
                        finally
                        {
                            caller.UnregisterAsyncTask(downloadTask);
                            wl.Release();
                        }


                        // The intent is only reached after the download completes without
                        // throwing. NewTask is needed because the activity is started from the
                        // application context rather than from an activity.
                        var intent = new Intent(Intent.ActionView);
                        intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(destination)), "application/vnd.android.package-archive");
                        intent.SetFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                await MessageService.Instance.DisplayErrorMessageAsync(ex);
                return;
            }
        }

        /// <summary>
        /// Retourne la dernière version disponible pour cette application ou null si indisponible.
        /// </summary>
        /// <returns></returns>
        public async Task<Version> GetLastAvailableVersionAsync()
        {
            // Vérifie le wifi
            if (CrossConnectivity.IsSupported)
            {
                // The service is only skipped when connectivity can be checked and the device is
                // offline. Where the plugin is unsupported, the request is attempted anyway.
                using (var connectivity = CrossConnectivity.Current)
                {
                    if (!connectivity.IsConnected)
                    {
                        return null;
                    }
                }
            }

            // Any failure of the request or of version parsing becomes null, so callers only have
            // to handle null.
            try
            {
                var resRechercheMaj = await FindUpdateInformationsAsync();
                // Unlike CheckForUpdateAsync, only the version field matters here and the URL is
                // ignored.
                if (!string.IsNullOrWhiteSpace(resRechercheMaj.Version))
                    return new Version(resRechercheMaj.Version);
            }
            catch (Exception) { }

            // Pas d'informations
            return null;
        }

        private async Task<Resultat> FindUpdateInformationsAsync()
        {
            // URL de l'application qui gère la montée de version
            String urlControleVersion = "https://updates.example";
            // Init de l'app cliente
            var client = new MobileServiceClient(urlControleVersion);
            var args = new Dictionary<string, string>();

            args["NomApplication"] = ApplicationName;
            args["VersionActuelle"] = CurrentVersion.ToString();
            args["VersionPreliminaire"] = IncludePrerelease.ToString();
            if (MaxVersion != null)
            {
                args["VersionMax"] = MaxVersion.ToString();
            }

            var resultatControleVersion = await client.InvokeApiAsync<Resultat>("RechercherMaj", HttpMethod.Get, args);
            return resultatControleVersion;

        }

        /// <summary>
        /// Shape of the service reply: both fields are plain strings and either can be null or
        /// blank.
        /// </summary>
        private class Resultat
        {
            public string Version { get; set; }
            public string Url { get; set; }
        }

    }
}
