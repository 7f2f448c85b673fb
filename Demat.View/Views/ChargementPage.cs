/*
 * Shows one selected load on a single page: a step list, a driver row, a task list and document
 * rows with signature controls. The constructor only builds empty lists. Each time the page
 * appears, OnAppearing reads the selection from ChargementSelectionneeViewModel.Singleton and
 * refills every ItemsSource from a fresh MultiDocumentBinding and ActiviteContainerBinding. When
 * offline, it first shows a navigation popup and at the end an alert.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using Demat.ViewModel;
using Demat.View.ViewCells;
using Rg.Plugins.Popup.Services;
using Demat.View.Extensions;
using Valderel.Core.Forms.Converters;
using Plugin.Connectivity;

namespace Demat.View.Views
{
    public class ChargementPage : ContentPage
    {
        /// <summary>
        /// _parentLayout is the page content and the container handed to
        /// Connected.CheckConnectionRetry; _mainLayout holds every header and list in display
        /// order.
        /// </summary>
        private StackLayout _parentLayout;
        private StackLayout _mainLayout;

        private ListView _listviewDocuments;
        private ListView _listviewLieu;
        private ListView _listviewActivite;
        private ListView _listviewChauffeur;

        public ChargementPage(ConnectedLayout connectedLayout)
        {
            Title = LocalResources.Chargement ?? "Chargement";
            
            _parentLayout = new StackLayout();

            _mainLayout = new StackLayout();
            _mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            _parentLayout.Children.Add(_mainLayout);

            var stackLabel = new StackLayout() { BackgroundColor = LocalResources.DematBlue, VerticalOptions = LayoutOptions.Start, Padding = new Thickness(5), Margin = new Thickness(5) };
            var label = new Label();
            label.Text = LocalResources.Etapes ?? "Etapes :";
            label.TextColor = Color.White;
            label.FontSize = 12;
            label.FontAttributes = FontAttributes.Bold;
            label.VerticalOptions = LayoutOptions.Start;
            stackLabel.Children.Add(label);
            _mainLayout.Children.Add(stackLabel);

            // The step and driver lists share the NavBoxCell template, have selection turned off,
            // and are filled only in OnAppearing.
            _listviewLieu = new ListView();
            _listviewLieu.Header = "";
            _listviewLieu.BackgroundColor = LocalResources.DematBlue;
            _listviewLieu.Margin = new Thickness(5, 0, 5, 0);
            _listviewLieu.SelectionMode = ListViewSelectionMode.None;
            _listviewLieu.ItemTemplate = new DataTemplate(typeof(NavBoxCell));
            _mainLayout.Children.Add(_listviewLieu);

            _listviewChauffeur = new ListView();
            _listviewChauffeur.Header = "";
            _listviewChauffeur.BackgroundColor = LocalResources.DematBlue;
            _listviewChauffeur.Margin = new Thickness(5, 0, 5, 0);
            _listviewChauffeur.SelectionMode = ListViewSelectionMode.None;
            _listviewChauffeur.ItemTemplate = new DataTemplate(typeof(NavBoxCell));
            _mainLayout.Children.Add(_listviewChauffeur);

            var stackLabelActivite = new StackLayout() { BackgroundColor = LocalResources.DematBlue, VerticalOptions = LayoutOptions.StartAndExpand, Padding = new Thickness(5), Margin = new Thickness(5) };
            var labelActivite = new Label();
            labelActivite.Text = LocalResources.Taches ?? "Tâches :";
            labelActivite.TextColor = Color.White;
            labelActivite.FontSize = 12;
            labelActivite.FontAttributes = FontAttributes.Bold;
            labelActivite.VerticalOptions = LayoutOptions.Start;
            stackLabelActivite.Children.Add(labelActivite);
            _mainLayout.Children.Add(stackLabelActivite);

            _listviewActivite = new ListView();
            _listviewActivite.Header = "";
            _listviewActivite.BackgroundColor = LocalResources.DematBlue;
            _listviewActivite.Margin = new Thickness(5, 0, 5, 0);
            // HasUnevenRows lets each ActiviteCell row take its own height, unlike the document
            // list below, which fixes every row at 120.
            _listviewActivite.HasUnevenRows = true;
            _listviewActivite.SelectionMode = ListViewSelectionMode.None;
            _listviewActivite.ItemTemplate = new DataTemplate(typeof(ActiviteCell));
            _mainLayout.Children.Add(_listviewActivite);

            var stackLabelDoc = new StackLayout() { BackgroundColor = LocalResources.DematBlue, Padding = new Thickness(5), Margin = new Thickness(5) };
            var labelDoc = new Label();
            labelDoc.Text = LocalResources.Document ?? "Documents :";
            labelDoc.TextColor = Color.White;
            labelDoc.FontSize = 12;
            labelDoc.FontAttributes = FontAttributes.Bold;
            labelDoc.VerticalOptions = LayoutOptions.Start;
            stackLabelDoc.Children.Add(labelDoc);
            _mainLayout.Children.Add(stackLabelDoc);

            _listviewDocuments = new ListView();
            _listviewDocuments.Header = "";
            _listviewDocuments.BackgroundColor = LocalResources.DematBlue;
            _listviewDocuments.Margin = new Thickness(5, 0, 5, 5);
            _listviewDocuments.SelectionMode = ListViewSelectionMode.None;
            _listviewDocuments.RowHeight = 120;
            // Each document row, including the Signature entry, uses SignatureCell with its pad
            // and button.
            _listviewDocuments.ItemTemplate = new DataTemplate(typeof(SignatureCell));
            _mainLayout.Children.Add(_listviewDocuments);

            Content = _parentLayout;
        }

        /// <summary>
        /// The override must return void, so it is async void; the awaits keep the popup, the
        /// connection check and the list filling in this order.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Connectivity is sampled once here, and the final alert uses this value even if the
            // connection returns during CheckConnectionRetry.
            bool isConnected = CrossConnectivity.Current.IsConnected;
            if (!isConnected)
            {
                await NavigationTooltips();
            }

            await Connected.CheckConnectionRetry(_parentLayout);

            // Singleton.Chargement must be set before the page appears, or this line throws on a
            // null selection.
            var selectedItem = ChargementSelectionneeViewModel.Singleton.Chargement.Chargement;
            // A new binding is built on every appearance, so returning to the page re-reads the
            // selected report; its IsEmpty flag picks the alert below.
            var multidocumentBinding = new MultiDocumentBinding(selectedItem);
            _listviewDocuments.ItemsSource = multidocumentBinding.Documents;

            var navItem = multidocumentBinding.History;
            _listviewLieu.ItemsSource = navItem;

            ItemBinding chauffeurItem = new ItemBinding();
            chauffeurItem.Nom = selectedItem.Chauffeur;
            chauffeurItem.Image = "camion_icon.png";
            // The driver list always has exactly one row: the report's Chauffeur with the truck
            // icon.
            _listviewChauffeur.ItemsSource = new ItemBinding[] { chauffeurItem };

            // Onglets is parsed character by character, and unrecognised letters produce no task
            // row.
            var activiteBinding = new ActiviteContainerBinding(selectedItem.Onglets);
            _listviewActivite.ItemsSource = activiteBinding.List;

            if (!isConnected)
            {
                // When sub-documents exist, the first message explains that signing is impossible
                // offline; when there are none, the second says no document can be shown.
                if(!multidocumentBinding.IsEmpty)
                {
                    await DisplayAlert(LocalResources.AttentionTitre ?? "Attention !", LocalResources.AttentionCD ?? "Votre téléphone n'est pas connecté à internet et il n'a pas téléchargé la version hors-ligne des documents. C'est pourquoi vous ne pouvez pas signer cette commande de transport. Si vous voulez signer cette commande, retournez en arrière et choisissez en une autre ou reconnectez-vous à internet.", LocalResources.Ok ?? "Ok");
                }
                else await DisplayAlert(LocalResources.AttentionTitre ?? "Attention !", LocalResources.AttentionCD2 ?? "Vous etes actuellement hors ligne et vous n'avez pas téléchargé la version hors-ligne de cette commande de transport. C'est pourquoi vous ne pouvez pas afficher de document.", LocalResources.Ok ?? "Oui");
            }
        }

        /// <summary>
        /// Pushes a NavigationPopup onto the Rg.Plugins popup stack, and OnAppearing awaits this
        /// before checking the connection.
        /// </summary>
        public async Task NavigationTooltips()
        {
            var popup = new NavigationPopup();
            await PopupNavigation.PushAsync(popup);
        }
    }
}
