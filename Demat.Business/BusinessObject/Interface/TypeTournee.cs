namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'une tournée. La valeur 1 (Previsionnelle) est écrite en dur dans BonEnlevementService.
    /// </summary>
    public enum TypeTournee
    {
        Realisee = 0,
        Previsionnelle = 1
    }
}
