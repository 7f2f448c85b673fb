/*
 * Contract for a change-notifying item that carries a settable selection flag.
 */
using GalaSoft.MvvmLight;
using System.ComponentModel;

namespace Demat.ViewModel.Objects
{
    public interface IElementSelectionnable : INotifyPropertyChanged
    {
        bool EstSelectionne { get; set; }
    }
}
