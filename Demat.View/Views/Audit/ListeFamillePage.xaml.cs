/*
 * Shows an audit's non-conformities as three sections, level 3 first, then level 2, then level 1.
 * Each constructor hands the audit and a filter flag to the view model attached as binding
 * context. Each time the page appears, it empties its layout, awaits the view model's InitAsync
 * and rebuilds every section from the counts and question lists the view model then exposes. Each
 * section is a coloured header frame with a count and an optional warning icon, followed by a
 * stack holding one tile per question. Pressing back is redirected to the view model's
 * AccueilCommand instead of the default pop.
 */
#region Using Directives

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Navigation;

using Demat.View.Converters;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Audit;
using Demat.ViewModel.Objects;
using Demat.Business.BusinessObject.Interface.Audit;

#endregion

namespace Demat.View.Views.Audit
{
    public partial class ListeFamillePage : DematContentPage, IListeFamilleView
    {
        #region Public Constructor

        /// <summary>
        /// Shows every family: OnlyNonConformite is forced to false.
        /// </summary>
        public ListeFamillePage(IAudit audit)
        {
            InitializeComponent();
            // Runs after InitializeComponent so any binding context the XAML declares is in place;
            // if the context is not a ListeFamilleViewModel, the audit is not stored and
            // OnAppearing later builds nothing.
            if (this.BindingContext is ListeFamilleViewModel viewModel)
            {
                viewModel.Audit = audit;
                viewModel.OnlyNonConformite = false;
            }
        }

        /// <summary>
        /// Same as the other constructor, but the caller chooses the OnlyNonConformite flag; what
        /// the flag filters is decided inside the view model.
        /// </summary>
        public ListeFamillePage(IAudit audit, bool NonConformite)
        {
            InitializeComponent();
            if (this.BindingContext is ListeFamilleViewModel viewModel)
            {
                viewModel.Audit = audit;
                viewModel.OnlyNonConformite = NonConformite;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returning true marks the back press as handled, so Xamarin.Forms does not pop the page
        /// itself; navigation goes only through AccueilCommand, with this page as parameter.
        /// Without a ListeFamilleViewModel context, back does nothing at all.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (this.BindingContext is ListeFamilleViewModel viewModel)
                viewModel.AccueilCommand.Execute(this);

            return true;
        }

        /// <summary>
        /// Being async void, the page is already visible while content is built, and an exception
        /// from InitAsync cannot be caught by whoever raised OnAppearing.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing fires again each time the page comes back into view, so clearing first
            // keeps the sections from being added twice.
            this.NonConformiteContentLayout.Children.Clear();
            
            object o = this.BindingContext;

            if (o is ListeFamilleViewModel viewModel)
            {
                // Awaited before any NC count or NonConformites list is read, so the layout
                // reflects the data InitAsync loads.
                await viewModel.InitAsync();

                var frameLévelNc3 = new Frame();
                frameLévelNc3.Padding = new Thickness(0, 0, 0, 0);
                // Only iOS loses the frame shadow; other platforms keep the Frame default.
                if (Device.RuntimePlatform == Device.iOS)
                    frameLévelNc3.HasShadow = false;

                // Display order is the order of Children: header 3, list 3, header 2, list 2,
                // header 1, list 1, so each appearance adds exactly six children.
                this.NonConformiteContentLayout.Children.Add(frameLévelNc3);

                var stackLayoutLVL3 = new StackLayout
                {
                    BackgroundColor = Color.FromHex("#ba3434"),
                    Padding = new Thickness(10, 10, 10, 10),
                    Orientation = StackOrientation.Horizontal
                };

                frameLévelNc3.Content = stackLayoutLVL3;

                string suffixe = "non conformités de niveau 3";
                // The count and suffix are joined with a space, e.g. NC3 = 4 gives "4 non
                // conformités de niveau 3"; the wording does not change for 0 or 1.
                Label labelNc3 = new Label
                {
                    Text = viewModel.NC3 + " " + suffixe,
                    TextColor = Color.White
                };

                stackLayoutLVL3.Children.Add(labelNc3);
    
                // The warning icon appears only for a positive count; at zero the header shows the
                // label alone.
                if(viewModel.NC3 > 0)
                    stackLayoutLVL3.Children.Add(new Image() { Source = "warning.png", HeightRequest = 20 });

                StackLayout containerLvl3 = new StackLayout();

                this.NonConformiteContentLayout.Children.Add(containerLvl3);

                // The header count comes from NC3 and the tiles from NonConformites3, two separate
                // properties. An empty list leaves this container empty while the header is still
                // drawn.
                foreach (QuestionAffichee question in viewModel.NonConformites3)
                {
                    // The outer stack has no padding, so the tile's visible size comes from the
                    // inner stack's 15-unit padding and 3-unit margin.
                    var boxButton = new StackLayout();
                    boxButton.Padding = new Thickness(0);
                    boxButton.BackgroundColor = Color.FromHex("#f7a3a3");

                    var questionName = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(15, 15, 15, 15),
                        Margin = new Thickness(3),
                        BackgroundColor = Color.FromHex("#f7a3a3")
                    };

                    boxButton.Children.Add(questionName);

                    // Bold question title at the top of the tile, with the recorded answer below
                    // it.
                    questionName.Children.Add(new Label
                    {
                        Text = question.LibelleQuestion,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Font = Font.SystemFontOfSize(NamedSize.Default).WithAttributes(FontAttributes.Bold)
                    });

                    questionName.Children.Add(new Label
                    {
                        Text = question.Reponse,
                        VerticalOptions = LayoutOptions.End
                    });

                    containerLvl3.Children.Add(boxButton);
                }

                // Level 2 section, built the same way as level 3 but in orange tones; suffixe is
                // reused for its label.
                var frameLévelNc2 = new Frame();
                frameLévelNc2.Padding = new Thickness(0, 0, 0, 0);
                if (Device.RuntimePlatform == Device.iOS)
                    frameLévelNc2.HasShadow = false;

                this.NonConformiteContentLayout.Children.Add(frameLévelNc2);

                var stackLayoutLVL2 = new StackLayout
                {
                    BackgroundColor = Color.FromHex("#f78e3e"),
                    Padding = new Thickness(10, 10, 10, 10),
                    Orientation = StackOrientation.Horizontal
                };

                frameLévelNc2.Content = stackLayoutLVL2;

                suffixe = "non conformités de niveau 2";
                Label labelNc2 = new Label
                {
                    Text = viewModel.NC2 + " " + suffixe,
                    TextColor = Color.White
                };

                stackLayoutLVL2.Children.Add(labelNc2);

                if (viewModel.NC2 > 0)
                    stackLayoutLVL2.Children.Add(new Image() { Source = "warning.png", HeightRequest = 20 });

                StackLayout containerLvl2 = new StackLayout();

                this.NonConformiteContentLayout.Children.Add(containerLvl2);

                // One tile per level-2 question, in the order NonConformites2 enumerates them.
                foreach (QuestionAffichee question in viewModel.NonConformites2)
                {
                    var boxButton = new StackLayout();
                    boxButton.Padding = new Thickness(0);
                    boxButton.BackgroundColor = Color.FromHex("#ffd9bd");

                    var questionName = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(15, 15, 15, 15),
                        Margin = new Thickness(3),
                        BackgroundColor = Color.FromHex("#ffd9bd")
                    };

                    boxButton.Children.Add(questionName);

                    questionName.Children.Add(new Label
                    {
                        Text = question.LibelleQuestion,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Font = Font.SystemFontOfSize(NamedSize.Default).WithAttributes(FontAttributes.Bold)
                    });

                    questionName.Children.Add(new Label
                    {
                        Text = question.Reponse,
                        VerticalOptions = LayoutOptions.End
                    });

                    containerLvl2.Children.Add(boxButton);
                }

                // Level 1 section, again the same structure, in yellow tones, and the last one
                // added to the page.
                var frameLévelNc1 = new Frame();
                frameLévelNc1.Padding = new Thickness(0, 0, 0, 0);
                if (Device.RuntimePlatform == Device.iOS)
                    frameLévelNc1.HasShadow = false;

                this.NonConformiteContentLayout.Children.Add(frameLévelNc1);

                var stackLayoutLVL1 = new StackLayout
                {
                    BackgroundColor = Color.FromHex("#ffd557"),
                    Padding = new Thickness(10, 10, 10, 10),
                    Orientation = StackOrientation.Horizontal
                };

                frameLévelNc1.Content = stackLayoutLVL1;

                suffixe = "non conformités de niveau 1";
                Label labelNc1 = new Label
                {
                    Text = viewModel.NC1 + " " + suffixe,
                    TextColor = Color.White
                };

                stackLayoutLVL1.Children.Add(labelNc1);

                if (viewModel.NC1 > 0)
                    stackLayoutLVL1.Children.Add(new Image() { Source = "warning.png", HeightRequest = 20});

                StackLayout containerLvl1 = new StackLayout();

                this.NonConformiteContentLayout.Children.Add(containerLvl1);

                // Last loop: fills the level-1 container, after which the layout is complete until
                // the next appearance clears it.
                foreach(QuestionAffichee question in viewModel.NonConformites1)
                {
                    var boxButton = new StackLayout();
                    boxButton.Padding = new Thickness(0);
                    boxButton.BackgroundColor = Color.FromHex("#f5df9f");

                    var questionName = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(15, 15, 15, 15),
                        Margin = new Thickness(3),
                        BackgroundColor = Color.FromHex("#f5df9f")
                    };
                    
                    boxButton.Children.Add(questionName);

                    questionName.Children.Add(new Label
                    {
                        Text = question.LibelleQuestion,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Font = Font.SystemFontOfSize(NamedSize.Default).WithAttributes(FontAttributes.Bold)
                    });

                    questionName.Children.Add(new Label
                    {
                        Text = question.Reponse,
                        VerticalOptions = LayoutOptions.End
                    });

                    containerLvl1.Children.Add(boxButton);
                }
            }
        }

        #endregion
    }
}
