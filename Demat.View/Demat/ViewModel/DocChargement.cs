/*
 * Plain row data for a document list: a label, an image file name and an id, all set by the
 * constructor and settable afterwards.
 */
using Demat.Business;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class DocChargement
    {
        public DocChargement(string libelleDocument, string image, string id)
        {
            LibelleDocument = libelleDocument;
            Image = image;
            Id = id;
        }

        public string LibelleDocument { get; set; }

        public string Image { get; set; }

        public string Id { get; set; }
    }
}
