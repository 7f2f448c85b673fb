namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Usager de l'abattoir saisi récemment.
    /// </summary>
    public interface IUsagerAbatteurHistorique : IUsagerAbatteur
    {
        string IDBdPorc { get; set; }
        string Adresse { get; set; }
        string CodePostal { get; set; }
        string Commune { get; set; }
    }
}
