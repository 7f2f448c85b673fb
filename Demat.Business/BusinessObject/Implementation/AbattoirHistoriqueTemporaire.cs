using System;
namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Flat row holding the history key, sync fields and slaughterhouse details in one place.
    /// </summary>
    class AbattoirHistoriqueTemporaire
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int IDAbattoir { get; set; }
        public string Nom { get; set; }
        public string Adresse { get; set; }
        public string CodePostal { get; set; }
        public string Commune { get; set; }
    }
}
