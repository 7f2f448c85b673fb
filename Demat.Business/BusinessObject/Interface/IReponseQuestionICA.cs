using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Réponse à une question ICA d'un bon d'enlèvement.
    /// </summary>
    public interface IReponseQuestionICA : IBusinessObject
    {
        int IDBonEnlevement { get; set; }
        string NomQuestion { get; set; }
        string ValeurReponse { get; set; }
    }
}
