namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'un nombre d'animaux.
    /// </summary>
    public enum TypeNombre
    {
        Chauffeur = 1,
        Etape = 2
    }
}
