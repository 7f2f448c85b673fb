namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type de mouvement d'un type de porc (colonne TypePorc.TypeMouvement).
    /// </summary>
    public enum TypeMouvementPorcs
    {
        ADepecer = 0
    }
}
