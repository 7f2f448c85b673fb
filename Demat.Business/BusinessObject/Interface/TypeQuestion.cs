namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'une question ICA (lu par son nom dans le paramétrage reçu du serveur).
    /// </summary>
    public enum TypeQuestion
    {
        Booleen = 0,
        Date = 1,
        Entier = 2,
        Texte = 3,
        Commentaire = 4,
        Photo = 5,
        Titre = 6,
        Avertissement = 7
    }
}
