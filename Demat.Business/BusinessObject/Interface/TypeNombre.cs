namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'un nombre d'animaux. La valeur 1 (Chauffeur) est écrite en dur dans EtapeService et NombreService.
    /// </summary>
    public enum TypeNombre
    {
        Chauffeur = 1,
        Etape = 2
    }
}
