/*
 * Lists the application modules with explicit values 0 to 12; Default is 0, the value an unset
 * Module field holds.
 */
namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Modules de l'application
    /// </summary>
    public enum Module
    {
        Default = 0,
        MOD_ELEVAGE = 1,
        MOD_CHAUFFEUR = 2,
        MOD_BIOSEC = 3,
        MOD_BIOSEC_LAV = 4,
        MOD_LPF = 5,
        MOD_BEEP = 6,
        MOD_DA = 7,
        DematVerrat = 8,
        Corbeille = 9,
        Qualite = 10,
        Recherche = 11,
        ImportAudit = 12
    }
}
