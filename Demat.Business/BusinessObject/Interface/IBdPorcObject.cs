namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Objet identifié par son identifiant BDPorc (identifiant distant, sous forme de chaîne).
    /// </summary>
    public interface IBdPorcObject
    {
        string IDBdPorc { get; set; }
    }
}
