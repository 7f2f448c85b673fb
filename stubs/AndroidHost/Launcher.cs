// Lanceur de l'application sur l'appareil stand-in : ce que fait Android quand on ouvre l'application.
using System;
using System.Threading.Tasks;
using Android.OS;
using Demat.Business.WebService;
using Demat.Droid;

namespace AndroidHost
{
    /// <summary>Démarre l'application comme Android le fait.</summary>
    public static class Launcher
    {
        /// <summary>Page à l'écran quand OnCreate s'est terminé, avant ce que la boucle principale fait ensuite.</summary>
        public static Xamarin.Forms.Page StartPage { get; private set; }

        /// <summary>
        /// Pointe le client vers DEMAT_SERVER s'il est posé, crée MainActivity et appelle OnCreate sur le fil principal.
        /// </summary>
        public static MainActivity Start()
        {
            var server = System.Environment.GetEnvironmentVariable("DEMAT_SERVER");
            if (!string.IsNullOrEmpty(server))
                WebServiceBaseResource.UrlServeur = server.TrimEnd('/') + "/";

            var created = new TaskCompletionSource<MainActivity>();
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    var activity = new MainActivity();
                    activity.PerformCreate(null);
                    StartPage = activity.PageOnScreen;
                    created.SetResult(activity);
                }
                catch (Exception e)
                {
                    created.SetException(e);
                }
            });
            return created.Task.GetAwaiter().GetResult();
        }

        /// <summary>Type et titre de la page à l'écran.</summary>
        public static string Describe(MainActivity activity)
        {
            var page = activity.PageOnScreen;
            return page == null ? "(aucune)" : $"{page.GetType().Name} \"{page.Title}\"";
        }
    }
}
