namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Etat d'une tournée (valeurs affichées via les ressources EtatTournee_*).
    /// </summary>
    public enum EtatTournee
    {
        EnCours = 0,
        EnAttenteValidation = 1,
        EnAttenteEnvoi = 2,
        Envoyee = 3
    }
}
