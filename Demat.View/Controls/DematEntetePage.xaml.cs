/*
 * A header bar for step pages, with a back button, a next button, an optional step label and an
 * optional title label. Each bindable property pushes its new value into the matching child
 * control through a static change callback. When the binding context becomes a DematViewModelBase,
 * the two commands and the back button's enabled state are bound by name to the view model, and
 * the step number is bound as well for the two step-entry interfaces. The click handlers check
 * visibility and enabled state again before running the bound command.
 */
namespace Demat.View.Controls
{
    using System;
    using System.Windows.Input;

    using Demat.ViewModel.Interfaces;
    using Demat.ViewModel.ViewModels;

    using Xamarin.Forms;

    public partial class DematEntetePage : StackLayout
    {
        public static readonly BindableProperty BackButtonCommandProperty = BindableProperty.Create("BackButtonCommand", typeof(ICommand), typeof(DematEntetePage));
        public static readonly BindableProperty BackButtonTextProperty = BindableProperty.Create("BackButtonText", typeof(string), typeof(DematEntetePage), propertyChanged: OnBackButtonTextChanged);
        /// <summary>
        /// The default is true, and the change callback runs only when the value actually changes,
        /// so the back button keeps its initial look until a false value arrives.
        /// </summary>
        public static readonly BindableProperty BackButtonIsEnabledProperty = BindableProperty.Create("BackButtonIsEnabled", typeof(bool), typeof(DematEntetePage), true, propertyChanged: OnBackButtonIsEnabledChanged);

        public static readonly BindableProperty NextButtonCommandProperty = BindableProperty.Create("NextButtonCommand", typeof(ICommand), typeof(DematEntetePage));
        public static readonly BindableProperty NextButtonTextProperty = BindableProperty.Create("NextButtonText", typeof(string), typeof(DematEntetePage), propertyChanged: OnNextButtonTextChanged);
        public static readonly BindableProperty NextButtonIsEnabledProperty = BindableProperty.Create("NextButtonIsEnabled", typeof(bool), typeof(DematEntetePage), true, propertyChanged: OnNextButtonIsEnabledChanged);
        /// <summary>
        /// With the default of true, the next button stays shown unless a binding or caller sets
        /// this to false.
        /// </summary>
        public static readonly BindableProperty NextButtonIsVisibleProperty = BindableProperty.Create("NextButtonIsVisible", typeof(bool), typeof(DematEntetePage), true, propertyChanged: OnNextButtonIsVisibleChanged);

        public static readonly BindableProperty EtapeProperty = BindableProperty.Create("Etape", typeof(string), typeof(DematEntetePage), propertyChanged: OnEtapeChanged);
        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create("PageTitle", typeof(string), typeof(DematEntetePage), propertyChanged: OnPageTitleChanged);

        /// <summary>
        /// This is a plain property with a backing field rather than a bindable one, so it cannot
        /// be the target of a data binding; the setter writes straight to the child button.
        /// </summary>
        private bool _backButtonIsVisible = true;
        public bool BackButtonIsVisible
        {
            get { return _backButtonIsVisible; }
            set
            {
                _backButtonIsVisible = value;
                BackButton.IsVisible = BackButtonIsVisible;
            }
        }

        public string BackButtonText
        {
            get { return (string)GetValue(BackButtonTextProperty); }
            set { SetValue(BackButtonTextProperty, value); }
        }

        public bool BackButtonIsEnabled
        {
            get { return (bool)GetValue(BackButtonIsEnabledProperty); }
            set { SetValue(BackButtonIsEnabledProperty, value); }
        }

        public string NextButtonText
        {
            get { return (string)GetValue(NextButtonTextProperty); }
            set { SetValue(NextButtonTextProperty, value); }
        }

        public bool NextButtonIsEnabled
        {
            get { return (bool)GetValue(NextButtonIsEnabledProperty); }
            set { SetValue(NextButtonIsEnabledProperty, value); }
        }

        public bool NextButtonIsVisible
        {
            get { return (bool)GetValue(NextButtonIsVisibleProperty); }
            set { SetValue(NextButtonIsVisibleProperty, value); }
        }

        public string Etape
        {
            get { return (string)GetValue(EtapeProperty); }
            set { SetValue(EtapeProperty, value); }
        }

        public string PageTitle
        {
            get { return (string)GetValue(PageTitleProperty); }
            set { SetValue(PageTitleProperty, value); }
        }

        public ICommand BackButtonCommand
        {
            get { return (ICommand)GetValue(BackButtonCommandProperty); }
            set { SetValue(BackButtonCommandProperty, value); }
        }

        public ICommand NextButtonCommand
        {
            get { return (ICommand)GetValue(NextButtonCommandProperty); }
            set { SetValue(NextButtonCommandProperty, value); }
        }

        public DematEntetePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bindings use property paths against the new context, so the view model must expose
        /// members named BackButtonCommand, NextButtonCommand and BackButtonIsEnabled. Next-button
        /// visibility, enabled state and text are not bound here.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            DematViewModelBase vm = BindingContext as DematViewModelBase;

            if (vm != null)
            {
                this.SetBinding(BackButtonCommandProperty, "BackButtonCommand");
                this.SetBinding(NextButtonCommandProperty, "NextButtonCommand");
                this.SetBinding(BackButtonIsEnabledProperty, "BackButtonIsEnabled");

                // Only these two step-entry view model types supply NumeroEtape. For any other
                // view model, Etape keeps whatever value it already had.
                if (vm is ISaisieEtapeTourneeViewModel || vm is ISaisieEtapeBonEnlevementViewModel)
                {
                    this.SetBinding(EtapeProperty, "NumeroEtape");
                }
            }
        }

        /// <summary>
        /// The handler repeats the visibility and enabled checks rather than relying on the button
        /// alone. It never consults the command's CanExecute, passes null as the parameter, and
        /// does nothing when no command is bound.
        /// </summary>
        void OnBackButtonClicked(object sender, EventArgs e)
        {
            if (BackButtonIsVisible && BackButtonIsEnabled)
                BackButtonCommand?.Execute(null);
        }

        /// <summary>
        /// The guard mirrors the back-button handler: it needs both NextButtonIsVisible and
        /// NextButtonIsEnabled to be true before executing the bound command.
        /// </summary>
        void OnNextButtonClicked(object sender, EventArgs e)
        {
            if (NextButtonIsVisible && NextButtonIsEnabled)
                NextButtonCommand?.Execute(null);
        }

        private static void OnBackButtonIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DematEntetePage page = ((DematEntetePage)bindable);
            bool isEnabled = (bool)newValue;

            // The icon is swapped along with IsEnabled so the disabled state is visible as well as
            // inert; for example, false shows the disabled back icon and blocks taps.
            page.BackButton.Image = isEnabled ? "retour_enabled.png" : "retour_disabled.png";
            page.BackButton.IsEnabled = isEnabled;
        }

        private static void OnNextButtonIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DematEntetePage page = ((DematEntetePage)bindable);
            bool isEnabled = (bool)newValue;

            page.NextButton.Image = isEnabled ? "suivant_enabled.png" : "suivant_disabled.png";
            page.NextButton.IsEnabled = isEnabled;
        }

        /// <summary>
        /// The unboxing cast is safe because the property is declared as bool, so newValue is
        /// always a boxed bool here.
        /// </summary>
        private static void OnNextButtonIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DematEntetePage)bindable).NextButton.IsVisible = (bool)newValue;
        }

        private static void OnBackButtonTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DematEntetePage)bindable).BackButton.Text = (string)newValue;
        }

        private static void OnNextButtonTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DematEntetePage)bindable).NextButton.Text = (string)newValue;
        }

        /// <summary>
        /// Both the step label's text and its visibility follow the value.
        /// </summary>
        private static void OnEtapeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DematEntetePage page = (DematEntetePage)bindable;

            // Null or empty hides the label and clears its text. A whitespace-only value such as "
            // " still shows, unlike the title, which is hidden in that case; a value such as "3"
            // shows "3".
            if (newValue != null && !string.IsNullOrEmpty((string)newValue))
            {
                page.EtapeLabel.Text = (string)newValue;
                page.EtapeLabel.IsVisible = true;
            }
            else
            {
                page.EtapeLabel.IsVisible = false;
                page.EtapeLabel.Text = string.Empty;
            }
        }

        private static void OnPageTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DematEntetePage page = (DematEntetePage)bindable;
            string newPageTitle = (string)newValue;

            // A null, empty or whitespace-only title hides the label and clears its text, so no
            // blank title area is left visible.
            if (!string.IsNullOrWhiteSpace(newPageTitle))
            {
                page.TitlePageLabel.Text = newPageTitle;
                page.TitlePageLabel.IsVisible = true;
            }
            else
            {
                page.TitlePageLabel.IsVisible = false;
                page.TitlePageLabel.Text = string.Empty;
            }
        }
    }
}
