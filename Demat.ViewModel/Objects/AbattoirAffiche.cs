/*
 * Turns IAbattoir business objects, or the IAbattoir held by each IAbattoirHistorique, into
 * AbattoirAffiche view models sorted by Nom. Both CreerListe overloads sort first, then wrap each
 * item through the constructor, which passes ID, Nom, the editability flag and the command to
 * SiteAfficheBase and then builds the full address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;

using Valderel.Core.BusinessObject;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Viewmodel présentant un Abattoir.
    /// </summary>
    public class AbattoirAffiche : SiteAfficheBase
    {
        /// <summary>
        /// Crée une liste à partir des objets métier
        /// </summary>
        /// <param name="abattoirs"></param>
        /// <param name="modifiable"></param>
        /// <param name="modifierCommand"></param>
        /// <returns></returns>
        public static IList<AbattoirAffiche> CreerListe(IList<IAbattoir> abattoirs, bool modifiable = false, ICommand modifierCommand = null)
        {
            // The sorted copy is assigned to the parameter, so the caller's list keeps its order;
            // OrderBy is stable, so equal names keep their input order.
            abattoirs = abattoirs.OrderBy(a => a.Nom).ToList();
            IList<AbattoirAffiche> result = new List<AbattoirAffiche>();

            foreach (IAbattoir abattoir in abattoirs)
            {
                result.Add(new AbattoirAffiche(abattoir, modifiable, modifierCommand));
            }

            return result;
        }

        /// <summary>
        /// Crée une liste à partir des objets métier
        /// </summary>
        /// <param name="abattoirs"></param>
        /// <param name="modifiable"></param>
        /// <param name="modifierCommand"></param>
        /// <returns></returns>
        public static IList<AbattoirAffiche> CreerListe(IList<IAbattoirHistorique> abattoirs, bool modifiable = false, ICommand modifierCommand = null)
        {
            // Ordering uses the nested Abattoir's Nom, so each history entry must carry an
            // Abattoir.
            abattoirs = abattoirs.OrderBy(a => a.Abattoir.Nom).ToList();
            IList<AbattoirAffiche> result = new List<AbattoirAffiche>();

            foreach (IAbattoirHistorique abattoir in abattoirs)
            {
                // Only the nested Abattoir is displayed; the history entry's own data is dropped.
                result.Add(new AbattoirAffiche(abattoir.Abattoir, modifiable, modifierCommand));
            }

            return result;
        }

        /// <summary>
        /// The ID comes from casting to IBusinessObject, so the abattoir must also implement that
        /// interface or the cast throws.
        /// </summary>
        public AbattoirAffiche (IAbattoir abattoir, bool modifiable = false, ICommand modifierCommand = null) : base(((IBusinessObject)abattoir).ID, abattoir.Nom, null, modifiable, modifierCommand)
        {
            // Runs after the base constructor, so the address is built from Adresse, CodePostal
            // and Commune once the base state is set.
            CreerAdresseComplete(abattoir.Adresse, abattoir.CodePostal, abattoir.Commune);
        }
    }
}
