/*
 * Translates pig types between local numeric IDs and the web service enumeration, in both
 * directions, through a fixed one-to-one table kept as constants. Both methods read the same
 * constants, so changing one value changes both directions at once. A round trip always gives back
 * the starting value.
 */
using System;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur TypePorc.
    /// </summary>
    internal class RemoteTypePorcConverter
    {
        // ID dans la base de données de l'application vers Porc-Script
        public const int idReformes = 1;
        /// <summary>
        /// Each constant is a case label in both switches below, so every value must stay distinct
        /// or the switches will not compile.
        /// </summary>
        public const int idPorcsCharcutiers = 2;
        public const int idPorcelets8kg = 3;
        public const int idPorcelets25kg = 4;
        public const int idReproducteurs = 5;
        public const int idSangliers = 6;

        /// <summary>
        /// idCoches, idCochettes and idVerrats complete the same table and map to Coches, Cochettes
        /// and Verrats.
        /// </summary>
        public const int idCoches = 7;
        public const int idCochettes = 8;
        public const int idVerrats = 9;

        /// <summary>
        /// Convertit les Ids des types de porc aux valeurs utilisées sur PorcScript
        /// </summary>
        /// <param name="typePorc"></param>
        /// <returns></returns>
        public RemoteTypePorcs ConvertToRemoteTypePorc(ITypePorc typePorc)
        {
            // The lookup uses only the ID of the given type, so typePorc must not be null. For
            // example, ID 2 gives Porcs and ID 8 gives Cochettes.
            switch (typePorc.ID)
            {
                case RemoteTypePorcConverter.idCoches:
                    return RemoteTypePorcs.Coches;
                case RemoteTypePorcConverter.idCochettes:
                    return RemoteTypePorcs.Cochettes;
                case RemoteTypePorcConverter.idVerrats:
                    return RemoteTypePorcs.Verrats;
                case RemoteTypePorcConverter.idPorcsCharcutiers:
                    return RemoteTypePorcs.Porcs;
                case RemoteTypePorcConverter.idReformes:
                    return RemoteTypePorcs.Reformes;
                case RemoteTypePorcConverter.idPorcelets25kg:
                    return RemoteTypePorcs.Porcelets25;
                case RemoteTypePorcConverter.idPorcelets8kg:
                    return RemoteTypePorcs.Porcelets8;
                case RemoteTypePorcConverter.idReproducteurs:
                    return RemoteTypePorcs.Reproducteurs;
                case RemoteTypePorcConverter.idSangliers:
                    return RemoteTypePorcs.Sangliers;
                default:
                    // An ID outside 1 to 9 has no remote equivalent and throws
                    // NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Convertit les types de porc qui sont utilisées sur PorcScript
        /// en ID utilisé localement.
        /// </summary>
        /// <param name="remoteTypePorcs"></param>
        /// <param name="remoteTypeBon"></param>
        /// <returns></returns>
        public int ConvertToIDTypePorc(RemoteTypePorcs remoteTypePorcs, RemoteTypeBonEnlevement remoteTypeBon)
        {
            // This is the reverse table, matching the forward switch entry for entry: Porcs gives
            // 2, Porcelets8 gives 3 and Porcelets25 gives 4.
            switch (remoteTypePorcs)
            {
                case RemoteTypePorcs.Coches:
                    return RemoteTypePorcConverter.idCoches;
                case RemoteTypePorcs.Cochettes:
                    return RemoteTypePorcConverter.idCochettes;
                case RemoteTypePorcs.Verrats:
                    return RemoteTypePorcConverter.idVerrats;
                case RemoteTypePorcs.Porcs:
                    return RemoteTypePorcConverter.idPorcsCharcutiers;
                case RemoteTypePorcs.Reformes:
                    return RemoteTypePorcConverter.idReformes;
                case RemoteTypePorcs.Porcelets25:
                    return RemoteTypePorcConverter.idPorcelets25kg;
                case RemoteTypePorcs.Porcelets8:
                    return RemoteTypePorcConverter.idPorcelets8kg;
                case RemoteTypePorcs.Reproducteurs:
                    return RemoteTypePorcConverter.idReproducteurs;
                case RemoteTypePorcs.Sangliers:
                    return RemoteTypePorcConverter.idSangliers;
                default:
                    // An enumeration value missing from the cases throws instead of returning a
                    // default ID.
                    throw new System.NotSupportedException();
            }
        }
    }
}
