/*
 * Android control for ValderelEditor: a RelativeLayout holding a multi-line, sentence-capitalized
 * EditText and a help ImageButton at its top right. Every edit is written straight to
 * Element.Text, followed by a relayout and Element.UpdateHeight so the control grows with its
 * content. Text changes coming from the element replace the field at once. The button is shown
 * only when DisplayableItemProvider has items, and whether it is shown decides how much right
 * inset the text keeps.
 */
using System.ComponentModel;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Properties;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;
using ImageButton = Android.Widget.ImageButton;
using View = Android.Views.View;

namespace Valderel.Core.Forms.Droid.Renderers
{
    public class ValderelEditorRenderer : ViewRenderer<ValderelEditor, RelativeLayout>, ITextWatcher
    {
        #region Propriétés

        private EditText EditText { get; set; }

        private ImageButton Button { get; set; }

        private int? _buttonPadding;
        /// <summary>
        /// 4dp in pixels, kept after the first call and used for both the button's padding and the
        /// text inset beside it.
        /// </summary>
        private int ButtonPadding
        {
            get
            {
                if (_buttonPadding == null)
                {
                    _buttonPadding = AndroidUtils.ToPixel(this, 4);
                }
                return _buttonPadding.Value;
            }
        }

        /// <summary>
        /// Stays true for the whole of DisplayHelpAsync, so further taps are ignored while help is
        /// open.
        /// </summary>
        private bool InHelp { get; set; }

        #endregion Propriétés

        #region Constructeurs

        public ValderelEditorRenderer(Context context) : base(context)
        {
        }

        #endregion Constructeurs

        #region Méthodes

        protected override void OnElementChanged(ElementChangedEventArgs<ValderelEditor> args)
        {
            base.OnElementChanged(args);

            if (args.OldElement == null)
            {
                // Contrôle : container
                RelativeLayout container = new RelativeLayout(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };

                // Contrôle : editeur de texte
                EditText = new EditText(Context);
                // With single-line off, top gravity and no horizontal scrolling, long lines wrap
                // and the field grows downward instead of scrolling sideways.
                EditText.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagMultiLine;
                EditText.SetSingleLine(false);
                EditText.Gravity = GravityFlags.Top;
                EditText.SetHorizontallyScrolling(false);
                EditText.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // Set before the watcher is attached, so the initial value is not written back to
                // the element.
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
                layoutParameters.RightMargin = EditText.PaddingLeft;
                Button.LayoutParameters = layoutParameters;
                Button.SetPadding(ButtonPadding, ButtonPadding, ButtonPadding, ButtonPadding);
                Button.SetImageResource(Resource.Drawable.checklist);
                Button.Enabled = Element.IsEnabled;
                Button.Click += async (s, e) => await DisplayHelpAsync();
                Button.Background = AndroidUtils.GetSelectableItemBackground(Context, true);
                container.AddView(Button);

                // Runs once Button exists, since it sets the button's visibility and the text's
                // right padding.
                UpdateButtonVisibility();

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
            // Unlike the date entry, this editor also hides the keyboard when focus is lost. In
            // both cases the element's IsFocused key is updated.
            if (e.HasFocus)
            {
                AndroidUtils.ShowKeyboard(EditText);
            }
            else
            {
                AndroidUtils.HideKeyboard(EditText);
            }

            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, e.HasFocus);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ValderelEditor.TextProperty.PropertyName)
            {
                UpdateControlText();
            }
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                EditText.Enabled = Element.IsEnabled;
                Button.Enabled = Element.IsEnabled;
            }
            else if (e.PropertyName == ValderelEditor.DisplayableItemProviderProperty.PropertyName)
            {
                // Replacing the provider re-evaluates whether the button is shown and recomputes
                // the padding.
                UpdateButtonVisibility();
            }

            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Affiche l'aide sur la saisie
        /// </summary>
        private async Task DisplayHelpAsync()
        {
            // A second tap while help is already open returns at once.
            if (InHelp)
            {
                return;
            }

            try
            {
                InHelp = true;
                // Clearing focus fires OnFocusChange, so the element sees IsFocused false before
                // help opens. The finally block resets InHelp even if help throws.
                AndroidUtils.HideKeyboard(EditText);
                EditText.ClearFocus();
                await Element.DisplayHelpAsync();
            }
            finally
            {
                InHelp = false;
            }
        }

        private void UpdateControlText()
        {
            // Nothing is deferred here: a change from the element replaces the text even while the
            // user is typing, and the cursor moves to the end.
            if (EditText.Text != Element.Text)
            {
                EditText.Text = Element.Text;
                EditText.SetSelection(EditText.Text.Length);
            }
        }

        private void UpdateSourceText(string text)
        {
            ((IElementController)Element).SetValueFromRenderer(ValderelEditor.TextProperty, text);
        }

        private void UpdateButtonVisibility()
        {
            // Shown only for a non-null provider with at least one item; Count is read only after
            // the null test passes.
            Button.Visibility = Element.DisplayableItemProvider != null && Element.DisplayableItemProvider.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            if (Button.Visibility == ViewStates.Visible)
            {
                // Right padding is the left padding plus 2 × 4dp plus a 24dp icon. For example,
                // with 4dp on the left the text keeps 36dp free on the right. Basing it on
                // PaddingLeft stops repeated calls from adding up.
                EditText.SetPadding(EditText.PaddingLeft, EditText.PaddingTop, EditText.PaddingLeft + ButtonPadding * 2 + AndroidUtils.ToPixel(this, 24), EditText.PaddingBottom);
            }
            else
            {
                // Without the button, the right inset falls back to the left one.
                EditText.SetPadding(EditText.PaddingLeft, EditText.PaddingTop, EditText.PaddingLeft, EditText.PaddingBottom);
            }
        }

        public void AfterTextChanged(IEditable s)
        {
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            // Skips only the case where both the element text and the field are empty; otherwise
            // the raw text is sent without any validation.
            if (!string.IsNullOrEmpty(Element.Text) || s.Length() > 0)
            {
                UpdateSourceText(s.ToString());

                // On force la mise à jour de l'affichage
                EditText.RequestLayout();
                EditText.Invalidate();
                Control.RequestLayout();
                Control.Invalidate();
                Element.UpdateHeight();
            }
        }

        #endregion Méthodes
    }
}
