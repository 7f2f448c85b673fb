/*
 * Proposed answer to an audit question, linked back by QuestionId, with an order, a weight and a
 * plan-action flag.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Réponse proposée pour une question d'audit.
    /// </summary>
    public interface IReponse : IBusinessObject, IBdPorcObject
    {
        string Intitule { get; set; }
        string Valeur { get; set; }
        int Ordre { get; set; }
        int Poids { get; set; }
        string Attribut { get; set; }
        /// <summary>
        /// IsSelected is a string, not a bool.
        /// </summary>
        string IsSelected { get; set; }
        int HasPlanAction { get; set; }
        int QuestionId { get; set; }
    }
}
