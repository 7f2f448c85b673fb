/*
 * Clears EstSelectionne on the previously selected item and sets it on the new one each time the
 * selection changes.
 */
using System;
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;

namespace Demat.View.Controls
{
    /// <summary>
    /// Liste Demat : l'élément choisi est marqué sélectionné, le précédent ne l'est plus.
    /// </summary>
    public class DematListView : ValderelListView
    {
        /// <summary>
        /// Remembered across events so the previous item can be unflagged; items not implementing
        /// IElementSelectionnable are skipped but still remembered.
        /// </summary>
        private object LastSelectedItem { get; set; }

        public DematListView()
        {
            ItemSelected += OnItemSelectedChanged;
        }

        private void OnItemSelectedChanged(object sender, EventArgs e)
        {
            if (LastSelectedItem is IElementSelectionnable precedent)
            {
                precedent.EstSelectionne = false;
            }

            if (SelectedItem is IElementSelectionnable courant)
            {
                courant.EstSelectionne = true;
            }

            LastSelectedItem = SelectedItem;
        }
    }
}
