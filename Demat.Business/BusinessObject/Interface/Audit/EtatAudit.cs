/*
 * Lists the six audit states with explicit values 0 to 5, so the stored numbers stay the same even
 * if members are reordered.
 */
namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Etat d'un audit.
    /// </summary>
    public enum EtatAudit
    {
        EnCours = 0,
        EnAttenteEnvoi = 1,
        EnAttenteModification = 2,
        EnAttenteSuppression = 3,
        EnAttenteSynchronisation = 4,
        PUBLIE = 5
    }
}
