namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type du lieu d'une étape (le nom est transmis tel quel au serveur).
    /// </summary>
    public enum TypeLieuEtape
    {
        Camion = 0,
        CentreAllotement = 1
    }
}
