namespace Demat.View.Controls
{
    /// <summary>
    /// Page de base des écrans du chauffeur (tournées et étapes).
    /// </summary>
    public class DematChauffeurContentPage : DematContentPage
    {
    }
}
