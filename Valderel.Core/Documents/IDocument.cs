/*
 * A downloadable document with an identifier, an editable caption and a download state, raising
 * property change notifications.
 */
using System.ComponentModel;

namespace Valderel.Core.Documents
{
    public interface IDocument : INotifyPropertyChanged
    {
        string Caption { get; set; }
        string Identifier { get; }
        DocumentState State { get; }
        string StateDescription { get; }
    }
}
