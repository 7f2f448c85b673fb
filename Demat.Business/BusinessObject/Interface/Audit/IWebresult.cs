using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Résultat d'un webhook pour une question d'audit.
    /// </summary>
    public interface IWebresult : IBusinessObject
    {
        int QuestionId { get; set; }
        string Url { get; set; }
        string Code { get; set; }
        string Nom { get; set; }
    }
}
