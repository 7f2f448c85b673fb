using System;

namespace Demat.Business.WebService
{
    /// <summary>
    ///     Type d'erreur lors d'une action ou d'un appel webservice.
    /// </summary>
    public enum TypeErreurWebService
    {
        /// <summary>
        ///     Application obsolète
        /// </summary>
        ApplicationObsolete = 0,
        /// <summary>
        ///     Authentification a échouée
        /// </summary>
        Authentification = 1,
        /// <summary>
        ///     Autre type d'erreur
        /// </summary>
        Autre = 2,
        /// <summary>
        ///     Le contenu envoyé est invalide
        /// </summary>
        ContenuInvalide = 3,
        /// <summary>
        ///     Erreur liée au réseau
        /// </summary>
        Reseau = 4
    }
}
