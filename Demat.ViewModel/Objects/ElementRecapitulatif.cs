/*
 * Plain data holder for one summary line: image, text, edit command, and an editable flag that
 * defaults to true.
 */
using System.Windows.Input;

namespace Demat.ViewModel.Objects
{
    public class ElementRecapitulatif
    {
        public string Image { get; set; }

        public string Texte { get; set; }

        public ICommand ModifierElementCommand { get; set; }

        public bool Modifiable { get; set; } = true;
    }
}
