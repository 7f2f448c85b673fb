namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'une étape de tournée. La valeur 1 (Chargement) est écrite en dur dans EtapeService.
    /// </summary>
    public enum TypeEtape
    {
        Chargement = 1,
        Dechargement = 2,
        MANUT = 3
    }
}
