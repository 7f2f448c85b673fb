namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Format de saisie d'une question d'audit.
    /// </summary>
    public enum FormatQuestion
    {
        TEXT = 0,
        SMALLTEXT = 1,
        DATE = 2,
        TIME = 3,
        CHECKBOX = 4,
        RADIO = 5,
        MASK = 6,
        OBJECT = 7
    }
}
