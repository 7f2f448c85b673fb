namespace Demat.View.Controls
{
    /// <summary>
    /// Page de base des écrans de l'éleveur (saisie des bons d'enlèvement).
    /// </summary>
    public class DematEleveurContentPage : DematContentPage
    {
    }
}
