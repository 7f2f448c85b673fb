namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type d'un bon d'enlèvement (transmis au serveur sous la forme A ou T).
    /// </summary>
    public enum TypeBonEnlevement
    {
        Inconnu = 0,
        Abattoir = 1,
        Transfert = 2
    }
}
