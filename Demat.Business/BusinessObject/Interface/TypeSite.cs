namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Type du site d'une étape.
    /// </summary>
    public enum TypeSite
    {
        Elevage = 0,
        CentreRassemblement = 1,
        Abattoir = 2,
        Camion = 3,
        Autre = 4,
        Groupement = 5,
        CMD = 6
    }
}
