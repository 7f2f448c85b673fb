namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'un site conservé dans l'historique des sites saisis.
    /// </summary>
    public enum TypeSiteHistorique
    {
        S = 0,
        SiteProprietaireTransfert = 1
    }
}
