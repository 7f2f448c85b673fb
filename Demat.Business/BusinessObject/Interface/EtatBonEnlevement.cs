namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Etat d'un bon d'enlèvement. Les valeurs 2 (EnAttenteEnvoi), 4 (Envoye) et 5 (Annonce) sont écrites en dur dans les requêtes de BonEnlevementService.
    /// </summary>
    public enum EtatBonEnlevement
    {
        EnCreation = 0,
        EnAttenteSuppression = 1,
        EnAttenteEnvoi = 2,
        EnAttenteReset = 3,
        Envoye = 4,
        Annonce = 5,
        SaisiEleveur = 6,
        SaisieEleveurEtChauffeur = 7,
        ICAACompleter = 8,
        ValideAbattoir = 9,
        Charge = 11,
        AcceptationEnCours = 12,
        Dechargement_EnAttenteConfirmSignature = 13,
        Absent = 14,
        RejouerChargement = 15,
        OUVERT = 16,
        ErreurEnvoi = 17,
        EnCoursEnlev = 18,
        Accepté = 19
    }
}
