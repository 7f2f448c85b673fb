/*
 * Maps user profiles between the local enumeration and the web service one, in both directions.
 * The names differ only for Technicien, which the service calls Auditeur, and Default, which it
 * calls Standard.
 */
using System;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur Profil Utilisateur.
    /// </summary>
    internal class RemoteProfilUtilisateurConverter
    {
        public RemoteProfilUtilisateur ConvertToRemoteProfilUtilisateur(ProfilUtilisateur profil)
        {
            switch (profil)
            {
                case ProfilUtilisateur.Eleveur:
                    return RemoteProfilUtilisateur.Eleveur;
                case ProfilUtilisateur.Chauffeur:
                    return RemoteProfilUtilisateur.Chauffeur;
                case ProfilUtilisateur.Technicien:
                    return RemoteProfilUtilisateur.Auditeur;
                case ProfilUtilisateur.Default:
                    return RemoteProfilUtilisateur.Standard;
                // A value outside the named cases, such as an out-of-range integer cast to the
                // enum, is sent as Standard, the same as Default.
                default:
                    return RemoteProfilUtilisateur.Standard;
            }
        }

        public ProfilUtilisateur ConvertToProfilUtilisateur(RemoteProfilUtilisateur remoteProfil)
        {
            switch (remoteProfil)
            {
                case RemoteProfilUtilisateur.Eleveur:
                    return ProfilUtilisateur.Eleveur;
                case RemoteProfilUtilisateur.Chauffeur:
                    return ProfilUtilisateur.Chauffeur;
                case RemoteProfilUtilisateur.Auditeur:
                    return ProfilUtilisateur.Technicien;
                case RemoteProfilUtilisateur.Standard:
                    return ProfilUtilisateur.Default;
                // In the same way, an unknown remote profile becomes Default. A round trip from
                // either side therefore gives back the original named value.
                default:
                    return ProfilUtilisateur.Default;
            }
        }
    }
}
