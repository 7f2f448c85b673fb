/*
 * Profile toolbar icon that passes each click to the ProfilCommand of a DematViewModelBase binding
 * context. Any other context, or a null command, makes the click do nothing.
 */
using System;
using Demat.ViewModel.ViewModels;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class ModificationProfilToolbarItem : ToolbarItem
	{
		public ModificationProfilToolbarItem()
		{
			Order = ToolbarItemOrder.Primary;
			Priority = 0;
			Icon = "user.png";
			Clicked += OnClicked;
		}

		private void OnClicked(object sender, EventArgs e)
		{
			if (BindingContext is DematViewModelBase viewModel)
			{
				viewModel.ProfilCommand?.Execute(null);
			}
		}
	}
}
