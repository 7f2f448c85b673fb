/*
 * Builds a signature row bound to the row's item: a caption, a thin separator, a 350 by 350 white
 * signature pad and one button. Connectivity is read once when the cell is created, deciding
 * whether the pad is enabled and whether the button runs SignerCommand or OpenCommand. A later
 * connectivity change does not alter an existing cell.
 */
using Xamarin.Forms;

using Demat.ViewModel;
using SignaturePad.Forms;
using Plugin.InputKit.Shared.Controls;
using Plugin.Connectivity;
using Demat.View.Extensions;

namespace Demat.View.ViewCells
{
    public class SignatureCell : ViewCell
    {
        public SignatureCell()
        {
            var parentLayout = new StackLayout();
            var label = new Label();
            // Each ?? supplies a literal when the localized resource is null.
            label.Text = LocalResources.Signature ?? "Signature :";
            label.TextColor = Color.Black;
            label.Margin = new Thickness(0, 10, 0, 0);
            label.FontSize = 12;

            var button = new Button() { TextColor = LocalResources.DematOrange, BorderColor = LocalResources.DematOrange };
            var signatureView = new SignaturePadView() { IsEnabled = CrossConnectivity.Current.IsConnected };
            signatureView.SetBinding(SignaturePadView.SignatureImageProperty, "Signature");
            // OneWayToSource writes the pad's blank state into the item's IsBlank, and nothing
            // flows back to the pad.
            signatureView.SetBinding(SignaturePadView.IsBlankProperty, "IsBlank", BindingMode.OneWayToSource);
            signatureView.WidthRequest = 350;
            signatureView.HeightRequest = 350;
            signatureView.BackgroundColor = Color.White;

            if (CrossConnectivity.Current.IsConnected)
            {
                button.Text = LocalResources.RaffraichirEnvoi ?? "Signer";
                button.SetBinding(Button.CommandProperty, "SignerCommand");
                // Both branches pass the row item through BindingSelectedDocConverter as the
                // command parameter; only the command name and the button text differ.
                button.SetBinding(Button.CommandParameterProperty, ".", BindingMode.OneWay, new BindingSelectedDocConverter());
            }
            else
            {
                button.Text = LocalResources.OpenExternal ?? "Afficher en externe";
                button.SetBinding(Button.CommandProperty, "OpenCommand");
                button.SetBinding(Button.CommandParameterProperty, ".", BindingMode.OneWay, new BindingSelectedDocConverter());
            }

            parentLayout.Children.Add(label);
            parentLayout.Children.Add(new BoxView
            {
                Color = Color.Black,
                HeightRequest = 1,
                WidthRequest = 1,
                Margin = new Thickness(0, 10, 0, 10)
            });
            parentLayout.Children.Add(signatureView);
            parentLayout.Children.Add(button);
            this.View = parentLayout;
        }
    }
}
