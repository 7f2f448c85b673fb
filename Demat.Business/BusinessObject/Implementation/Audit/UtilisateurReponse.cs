using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;
using System;
namespace Demat.Business.BusinessObject.Implementation.Audit
{
    public class UtilisateurReponse : BusinessObjectBase, IUtilisateurReponse
    {
        private bool estDispose;

        public int QuestionnaireId { get; set; }
        public int PageId { get; set; }
        public int ReponseId { get; set; }
        public int QuestionId { get; set; }
        public int AuditId { get; set; }
        public string Valeur { get; set; }
        public string Commentaire { get; set; }
        public string PlanAction { get; set; }
        public int BloqueEnContreVisite { get; set; }
        public DateTime DateMaj { get; set; }

        #region Méthodes
        #region Dispose
        /// <summary>
        /// Méthode Dispose implémentée via les bonnes pratiques Microsoft
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.estDispose)
            {
                // Later calls see the flag and skip this block, so Dispose may be called
                // repeatedly.
                this.estDispose = true;
            }

        }

        /// <summary>
        /// Méthode Dispose héritant de l'interface IDisposable, utilisée comme référence pour les bonnes pratiques d'implémentation des méthodes Dispose()
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Once Dispose has run, the finalizer has nothing left to do, so it is skipped and the
            // object can be collected without waiting an extra collection cycle.
            GC.SuppressFinalize(this);
        }

        ~UtilisateurReponse()
        {
            // False tells Dispose it runs from the finalizer, where other managed objects may
            // already be finalized.
            this.Dispose(false);
        }
        #endregion


        #endregion
    }
}
