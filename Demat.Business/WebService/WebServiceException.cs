/*
 * Defines an exception that adds a TypeErreurWebService category and passes the message, inner
 * exception and log flag unchanged to BusinessException.
 */
using Valderel.Core.Exceptions;
using System;

namespace Demat.Business.WebService
{
    /// <summary>
    /// Exception lors de l'exécution d'une requète
    /// </summary>
    public class WebServiceException : BusinessException
    {
        /// <summary>
        /// Set only by the constructor, so a catcher can branch on the category.
        /// </summary>
        public TypeErreurWebService TypeErreur { get; private set; }
        public WebServiceException(TypeErreurWebService typeErreur, string message, Exception innerException = null, bool log = true)
            : base(message, innerException, log)
        {
            TypeErreur = typeErreur;
        }
    }
}
