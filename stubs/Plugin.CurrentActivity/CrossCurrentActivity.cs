// Stand-in de Plugin.CurrentActivity (paquet non servi ici) : garde l'activité au premier plan, posée par Init.
using System;
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    /// <summary>Accès à l'activité courante.</summary>
    public static class CrossCurrentActivity
    {
        private static readonly Lazy<ICurrentActivity> _current = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => _current.Value;
    }

    /// <summary>Activité courante.</summary>
    public interface ICurrentActivity
    {
        /// <summary>Activité au premier plan, ou null.</summary>
        Activity Activity { get; set; }

        /// <summary>Appelé par l'activité à sa création.</summary>
        void Init(Activity activity, Bundle bundle);
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}
