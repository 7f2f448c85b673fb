/*
 * Builds a tappable frame that shows an optional image followed by a label. Its bindable
 * properties push their values into the inner Label, the Image and the frame colours through
 * propertyChanged callbacks. A tap marks the button selected and then runs Command, but only when
 * the button is enabled and Command exists and can execute. The border colour follows IsSelected
 * through UpdateSelection, which runs when either IsSelected or AroundButtonColor changes. The
 * button never sets IsSelected back to false itself; that only comes through the two-way binding.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Bouton fait d'une image et d'un texte sur un cadre : au toucher il devient le choix retenu (IsSelected, lié dans les deux sens) et exécute Command. Quand
    /// IsSelected vaut true, le contour prend AroundButtonColor.
    /// </summary>
    public class ValderelSelectedButton : Frame
    {
        /// <summary>
        /// Text and TextColor are not kept anywhere else; each change is written straight into the
        /// inner label.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ValderelSelectedButton), null, propertyChanged: (b, o, n) => ((ValderelSelectedButton)b).Label.Text = (string)n);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ValderelSelectedButton), Color.Default, propertyChanged: (b, o, n) => ((ValderelSelectedButton)b).Label.TextColor = (Color)n);

        /// <summary>
        /// The image stays hidden until a source is set.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ValderelSelectedButton), null, propertyChanged: OnImageSourceChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ValderelSelectedButton), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ValderelSelectedButton), null);

        /// <summary>
        /// Null (rien de choisi) se lit comme false.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool?), typeof(ValderelSelectedButton), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ValderelSelectedButton)b).UpdateSelection());

        /// <summary>
        /// Changing the highlight colour repaints the border at once if the button is already
        /// selected.
        /// </summary>
        public static readonly BindableProperty AroundButtonColorProperty =
            BindableProperty.Create(nameof(AroundButtonColor), typeof(Color), typeof(ValderelSelectedButton), Color.Accent, propertyChanged: (b, o, n) => ((ValderelSelectedButton)b).UpdateSelection());

        /// <summary>
        /// Each change is applied to the frame's own BackgroundColor.
        /// </summary>
        public static readonly BindableProperty BackgroundButtonColorProperty =
            BindableProperty.Create(nameof(BackgroundButtonColor), typeof(Color), typeof(ValderelSelectedButton), Color.Default, propertyChanged: (b, o, n) => ((ValderelSelectedButton)b).BackgroundColor = (Color)n);

        /// <summary>
        /// Created with the instance, so the property callbacks always have a label and an image to
        /// write to.
        /// </summary>
        private Label Label { get; } = new Label { VerticalTextAlignment = TextAlignment.Center };

        private Image Image { get; } = new Image { IsVisible = false, HeightRequest = 30 };

        public ValderelSelectedButton()
        {
            // Padding of 10 on every side, and the frame casts no shadow.
            Padding = new Thickness(10);
            HasShadow = false;
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { Image, Label }
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A disabled button, a missing command or a CanExecute returning false makes the
                // tap do nothing, not even select the button.
                if (IsEnabled && Command != null && Command.CanExecute(CommandParameter))
                {
                    // Le bouton touché devient le choix retenu, rendu au view model par la liaison.
                    IsSelected = true;
                    // The command runs only after IsSelected has been set to true.
                    Command.Execute(CommandParameter);
                }
            };
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool? IsSelected
        {
            get { return (bool?)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Color AroundButtonColor
        {
            get { return (Color)GetValue(AroundButtonColorProperty); }
            set { SetValue(AroundButtonColorProperty, value); }
        }

        public Color BackgroundButtonColor
        {
            get { return (Color)GetValue(BackgroundButtonColorProperty); }
            set { SetValue(BackgroundButtonColorProperty, value); }
        }

        private static void OnImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (ValderelSelectedButton)bindable;
            button.Image.Source = (ImageSource)newValue;
            // A null source hides the image again, so the label alone fills the row.
            button.Image.IsVisible = newValue != null;
        }

        private void UpdateSelection()
        {
            // Only true shows the highlight colour; false and null both fall back to
            // Color.Default.
            BorderColor = IsSelected == true ? AroundButtonColor : Color.Default;
        }
    }
}
