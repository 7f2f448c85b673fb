using System;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Interface du service permettant de sauvegarder et de charger des paramètres
    /// </summary>
    public interface ISettingsService
    {
        #region Propriétés

        /// <summary>
        /// Profil correspondant au droit d'accès de l'utilisateur principal de l'application
        /// Obligatoire dans l'application pour filtrer ou débloquer les fonctionnalités en fonction des droits des profils
        /// </summary>
        ProfilUtilisateur MainProfilUtilisateur {get; set;}

        /// <summary>
        /// Profil correspondant au droit d'accès de l'utilisateur courant de l'application
        /// Rôle principalement informatif
        /// </summary>
        ProfilUtilisateur ProfilUtilisateur { get; set; }

        /// <summary>
        /// Code pays de l'appareil
        /// </summary>
        string CodePays { get; set; }

        /// <summary>
        /// Date de la dernière synchronisation
        /// </summary>
        DateTime DateHeureDerniereSynchronisation { get; set; }

        /// <summary>
        /// Identifiant de connexion
        /// </summary>
        string Identifiant { get; set; }

        /// <summary>
        /// Nom de l'utilisateur
        /// </summary>
        string Nom { get; set; }

        /// <summary>
        /// Informations concernant la connexion d'un utilisateur
        /// </summary>
        string Informations { get; set; }

        /// <summary>
        /// Password de connexion
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Transporteur (réservé au chauffeur)
        /// </summary>
        string Transporteur { get; set; }

        /// <summary>
        /// Numéro d'agrément de l'appareil (équivalent à l'idm du prestataire auquel est lié l'utilisateur)
        /// </summary>
        string NumeroAgrement { get; set; }

        /// <summary>
        /// Type d'utilisateur
        /// </summary>
        string TypeUtilisateur { get; set; }

        /// <summary>
        /// Module de l'appli utlisé
        /// </summary>
        Module ModuleCourant { get; set; }
        #endregion
    }
}
