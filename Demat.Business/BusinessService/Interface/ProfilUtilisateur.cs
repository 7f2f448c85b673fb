namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Profils d'accès des utilisateurs de l'application
    /// </summary>
    public enum ProfilUtilisateur
    {
        /// <summary>
        /// Default (0) is what an unset value holds, so it means that no profile has been assigned.
        /// </summary>
        Default = 0,
        Eleveur = 1,
        Chauffeur = 2,
        Technicien = 3,
        Inspecteur = 4,
        Declarant = 5,
        EleveurLocal = 6,
        Ixnezo = 7
    }
}
