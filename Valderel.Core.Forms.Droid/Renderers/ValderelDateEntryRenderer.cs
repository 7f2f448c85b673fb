/*
 * Android control for ValderelDateEntry: a RelativeLayout holding a date-keyboard EditText, with a
 * calendar ImageButton drawn over its right edge. Typed text is parsed on every change and written
 * to Element.Text only when it converts to a date. Text coming from the element replaces the
 * field, unless the user is typing in it; then the update waits until focus is lost. OutdatedText,
 * InvalidText and TextChanged carry this state between the text watcher, the focus handlers and
 * property changes.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;
using ImageButton = Android.Widget.ImageButton;
using View = Android.Views.View;
using Valderel.Core.Forms.Droid.Renderers;

[assembly: ExportRenderer(typeof(ValderelDateEntry), typeof(ValderelDateEntryRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    public class ValderelDateEntryRenderer : ViewRenderer<ValderelDateEntry, RelativeLayout>, ITextWatcher
    {
        #region Propriétés

        private EditText EditText { get; set; }

        private ImageButton Button { get; set; }

        /// <summary>
        /// OutdatedText: the element's text changed while the user was editing and must be applied
        /// when focus leaves. InvalidText: the typed text did not parse and has not yet been sent
        /// to the element.
        /// </summary>
        private bool OutdatedText { get; set; }
        private bool InvalidText { get; set; }
        /// <summary>
        /// Si le texte a été modifié
        /// </summary>
        private bool TextChanged { get; set; }

        #endregion Propriétés

        #region Constructeurs

        public ValderelDateEntryRenderer(Context context) : base(context)
        {
        }

        #endregion Constructeurs

        #region Méthodes

        protected override void OnElementChanged(ElementChangedEventArgs<ValderelDateEntry> args)
        {
            base.OnElementChanged(args);

            if (args.OldElement == null)
            {
                // La taille en pixel de 4dp
                int pixel = AndroidUtils.ToPixel(this, 4);

                // Contrôle : container
                RelativeLayout container = new RelativeLayout(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };

                // Contrôle : editeur de texte
                EditText = new EditText(Context);
                EditText.InputType = InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate;
                EditText.SetSingleLine();
                // This handler and OnFocusChange, registered below, both run on every focus
                // change.
                EditText.FocusChange += (s, e) =>
                {
                    if (!e.HasFocus)
                    {
                        // A pending element value wins over the typed text. Only when there is
                        // none is the unparsed text sent, so the element ends up holding what the
                        // user left in the field.
                        if (OutdatedText)
                        {
                            UpdateControlText();
                        }
                        else if (InvalidText)
                        {
                            UpdateSourceText(EditText.Text);
                        }
                    }

                    // Si le contrôle perd le focus, ce n'est plus une erreur de saisie
                    TextChanged = false;
                };

                // Marge à droite pour le bouton
                EditText.SetPadding(EditText.PaddingLeft, EditText.PaddingTop, EditText.PaddingRight + pixel * 2 + AndroidUtils.ToPixel(this, 24), EditText.PaddingBottom);
                // The right padding set just above adds 8dp of button padding plus 24dp for the
                // icon, 32dp in all, so typed text does not run under the calendar button.
                EditText.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // The initial text is set before the watcher is added, so it neither marks the
                // field as changed nor echoes back to the element.
                EditText.Text = Element.Text;
                EditText.AddTextChangedListener(this);
                EditText.Enabled = Element.IsEnabled;
                EditText.FocusChange += OnFocusChange;

                container.AddView(EditText);

                // Contrôle : bouton
                Button = new ImageButton(Context);
                RelativeLayout.LayoutParams layoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                layoutParameters.AddRule(LayoutRules.AlignParentRight);
                layoutParameters.AddRule(LayoutRules.AlignParentTop);
                // Uses the text's left inset as the button's right margin, so both edges are inset
                // alike.
                layoutParameters.RightMargin = EditText.PaddingLeft;
                Button.LayoutParameters = layoutParameters;
                Button.SetPadding(pixel, pixel, pixel, pixel);
                Button.SetImageResource(Resource.Drawable.calendar);
                Button.Enabled = Element.IsEnabled;
                Button.Click += async (s, e) =>
                {
#pragma warning disable CS4014 
                    // Hiding the keyboard and clearing focus first runs the focus-loss handlers,
                    // so pending or unparsed text is settled before the date selector opens.
                    AndroidUtils.HideKeyboard(EditText);
                    EditText.ClearFocus();
#pragma warning restore CS4014 
                    await Element.DisplayDateSelectorAsync();
                };
                Button.Background = AndroidUtils.GetSelectableItemBackground(Context, true);
                container.AddView(Button);

                // Contrôle : Actions du clavier
                AndroidUtils.SetEditorAction(EditText, Element);

                SetNativeControl(container);
            }
        }

        /// <summary>
        /// Méthode appelé quand un contrôle gagne ou perd le focus
        /// </summary>
        /// <param name="sender">Le créateur de l'évènement</param>
        /// <param name="e">Les arguments de l'évènement</param>
        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Shows the keyboard when focus is gained, then passes the focus state to the element
            // through the IsFocused key. Losing focus does not hide the keyboard here.
            if (e.HasFocus)
            {
                AndroidUtils.ShowKeyboard(EditText);
            }

            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, e.HasFocus);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ValderelDateEntry.TextProperty.PropertyName)
            {
                UpdateControlText();
            }
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                EditText.Enabled = Element.IsEnabled;
                Button.Enabled = Element.IsEnabled;
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void UpdateControlText()
        {
            if (EditText.Text != Element.Text)
            {
                // Attendre que la saisie soit validée avant de mettre le texte à jour si l'utilisateur l'a modifié
                if (EditText.HasFocus && TextChanged)
                {
                    // The user has typed since focusing, so the new element value is only
                    // remembered; the focus-loss handler applies it.
                    OutdatedText = true;
                    return;
                }

                // Assigning Text fires OnTextChanged, which sets TextChanged and sends the same
                // text back to the element if it parses. The cursor is then moved to the end.
                EditText.Text = Element.Text;
                EditText.SetSelection(EditText.Text.Length);
                OutdatedText = false;
            }
        }

        private void UpdateSourceText(string text)
        {
            ((IElementController)Element).SetValueFromRenderer(ValderelDateEntry.TextProperty, text);
        }

        /// <summary>
        /// Only OnTextChanged is needed; the other two ITextWatcher members stay empty.
        /// </summary>
        public void AfterTextChanged(IEditable s)
        {
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            TextChanged = true;

            // Skipped only when both the element's text and the field are empty, so an empty field
            // pushes nothing to an element that already has no text.
            if (!string.IsNullOrEmpty(Element.Text) || s.Length() > 0)
            {
                string text = s.ToString();
                if (ConvertUtils.TryConvertToDateTime(text, out DateTime? date))
                {
                    InvalidText = false;
                    UpdateSourceText(text);
                }
                else
                {
                    // Clearing OutdatedText makes the focus-loss handler send this typed text
                    // instead of restoring an older element value.
                    OutdatedText = false;
                    InvalidText = true;
                }
            }
        }
        #endregion Méthodes
    }
}
