namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Résultat d'un envoi de bons.
    /// </summary>
    public interface IResultatEnvoi
    {
        bool ToutEnvoye { get; set; }
        int NombreEnvoye { get; set; }
        int NombreSupprime { get; set; }
    }
}
