/*
 * Declares two read-only integer step numbers for a view model to expose.
 */
namespace Demat.ViewModel.Interfaces
{
    public interface ISaisieEtapeTourneeViewModel
    {
        int NumeroEtapeChargement { get; }

        int NumeroEtapeDechargement { get; }
    }
}
