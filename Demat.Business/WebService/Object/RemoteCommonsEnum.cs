/*
 * Declares the enumerations exchanged with the remote service as data contracts with an empty
 * namespace and an explicit contract name. Each member has EnumMember without a Value, so it is
 * serialized under its own member name.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    #region Enumeration

    /// <summary>
    /// The contract name drops the Remote prefix, so this type travels as ProfilUtilisateur;
    /// renaming the C# enum leaves the wire name unchanged, while editing Name changes it.
    /// </summary>
    [DataContract(Namespace = "", Name = "ProfilUtilisateur")]
    internal enum RemoteProfilUtilisateur
    {
        [EnumMember]
        Eleveur,
        [EnumMember]
        Chauffeur,
        [EnumMember]
        Abattoir,
        [EnumMember]
        PCM,
        [EnumMember]
        Groupement,
        [EnumMember]
        Auditeur,
        [EnumMember]
        Standard,
    }

    /// <summary>
    /// Repeats the first three members of RemoteProfilUtilisateur in the same order, so those three
    /// share both names and underlying values 0 to 2, and a cast between the two types keeps its
    /// meaning only for them.
    /// </summary>
    [DataContract(Namespace = "", Name = "RemoteProfilUtilisateurBonEnlevement")]
    internal enum RemoteProfilUtilisateurBonEnlevement
    {
        [EnumMember]
        Eleveur,
        [EnumMember]
        Chauffeur,
        [EnumMember]
        Abattoir,
    }

    /// <summary>
    /// Enumeration des différents statuts d'un bon disponibles
    /// </summary>
    [DataContract(Namespace = "", Name = "RemoteEtatBonEnlevement")]
    public enum RemoteEtatBonEnlevement
    {
        /// <summary>
        /// Members are sent by name, so reordering them changes only their integer values, which
        /// matters wherever the enum is cast or stored as a number.
        /// </summary>
        [EnumMember]
        Annonce,
        [EnumMember]
        SaisieEleveur,
        [EnumMember]
        SaisieChauffeur,
        [EnumMember]
        ValideAbattoir,
        [EnumMember]
        CompleterICA,
        [EnumMember]
        NonDecharge
    }

    [DataContract(Namespace = "", Name = "RemoteTypePorcs")]
    public enum RemoteTypePorcs
    {
        [EnumMember]
        Porcs,
        [EnumMember]
        Porcelets8,
        [EnumMember]
        Porcelets25,
        [EnumMember]
        Coches,
        [EnumMember]
        Verrats,
        [EnumMember]
        Cochettes,
        [EnumMember]
        Reproducteurs,
        [EnumMember]
        Reformes,
        [EnumMember]
        Sangliers
    }

    [DataContract(Namespace = "", Name = "RemoteTypeTerminal")]
    public enum RemoteTypeTerminal
    {
        [EnumMember]
        Android,
        [EnumMember]
        iOS,
        [EnumMember]
        Windows
    }

    [DataContract(Namespace = "", Name = "RemoteModeEnregistrement")]
    internal enum RemoteModeEnregistrement
    {
        [EnumMember]
        Creation,
        [EnumMember]
        Modification,
        [EnumMember]
        Suppression
    }
            /// <summary>
            /// The latitude letters are N and S, and the longitude enum below uses W and E; both
            /// are serialized as those single letters.
            /// </summary>
            [DataContract(Namespace = "", Name = "RemoteLatitudeCardinal")]
        internal enum RemoteLatitudeCardinal
        {
            [EnumMember]
            N,
            [EnumMember]
            S
        }
        [DataContract(Namespace = "", Name = "RemoteLongitudeCardinal")]
        internal enum RemoteLongitudeCardinal
        {
            [EnumMember]
            W,
            [EnumMember]
            E
        }
        /// <summary>
        /// Members A and T are sent as the letters A and T; the names stand as written.
        /// </summary>
        [DataContract(Namespace = "", Name = "RemoteTypeBonEnlevement")]
        public enum RemoteTypeBonEnlevement
        {
            [EnumMember]
            A,
            [EnumMember]
            T
        }

    #endregion Enumeration
}
