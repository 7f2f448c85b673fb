/*
 * Groups questions under a category with a Nom, a display Libelle and an ATotal flag. The
 * properties are plain auto-properties with no change notification, and Questions stays null until
 * it is assigned.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    class CategorieQuestion : ICategorieQuestion
    {
        #region ICategorieQuestion Members

        public string Nom { get; set; }
        public string Libelle { get; set; }
        public bool ATotal { get; set; }
        public System.Collections.Generic.IList<IQuestion> Questions { get; set; }

        #endregion ICategorieQuestion Members
    }
}
