namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type de commercialisation (le nom est transmis tel quel au serveur).
    /// </summary>
    public enum TypeCommercialisation
    {
        Aucun = 0,
        Negoce = 1,
        Transfert = 2,
        Autre = 3,
        NonSpecifie = 4
    }
}
