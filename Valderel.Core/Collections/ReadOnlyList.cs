using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valderel.Core.Collections
{
    /// <summary>
    /// Liste en lecture seule des objets lus en base (type RT), vus par leur interface (type IT).
    /// </summary>
    public class ReadOnlyList<IT, RT> : ReadOnlyCollection<IT> where RT : IT
    {
        public ReadOnlyList(IEnumerable<RT> items) : base(items.Cast<IT>().ToList())
        {
        }
    }
}
