namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Etat d'une étape de tournée.
    /// </summary>
    public enum EtatEtape
    {
        EnCours = 0,
        Termine = 1,
        EnAttenteEnvoi = 2,
        Envoyee = 3,
        ErreurEnvoi = 4
    }
}
