/*
 * Counter-mark on a pickup note, made of a tattoo code and a count, linked by IDBonEnlevement.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Contremarque d'un bon d'enlèvement.
    /// </summary>
    public interface IContremarque : IBusinessObject
    {
        int IDBonEnlevement { get; set; }
        string Tatouage { get; set; }
        int Nombre { get; set; }
    }
}
