// Stand-in de Rg.Plugins.Popup (paquet non servi ici) : initialisation de la plateforme ; sans rendu natif ici, rien à préparer.
namespace Rg.Plugins.Popup
{
    /// <summary>Initialisation du plugin par la tête de plateforme.</summary>
    public static class Popup
    {
        /// <summary>Appelé par l'activité Android avant LoadApplication (activité et bundle non utilisés ici).</summary>
        public static void Init(object context, object bundle)
        {
        }
    }
}
