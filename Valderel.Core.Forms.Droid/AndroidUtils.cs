/*
 * Static helpers that connect Xamarin.Forms controls to native Android views. They convert dp to
 * pixels, show and hide the soft keyboard, and resolve the theme's touch-feedback background.
 * SetEditorAction sets an EditText's IME button from an ITextEditor's KeyboardActionType and runs
 * its command on press, calling HideKeyboard afterwards. StartActivityAsync launches an intent and
 * reports a missing handler through MessageService.Instance.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Interfaces;
using Valderel.Core.Navigation;

namespace Valderel.Core.Forms.Droid
{
    public static class AndroidUtils
    {
        public static int ToPixel(this View view, float dpValue)
        {
            // ApplyDimension multiplies dp by the display density, and the int cast truncates
            // toward zero: at density 1.5, 10 dp gives 15 px and 3 dp gives 4.5, which becomes 4.
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dpValue, view.Resources.DisplayMetrics);
        }


        public static void HideKeyboard(View inputView)
        {
            using (var inputMethodManager = (InputMethodManager)inputView.Context.GetSystemService(Context.InputMethodService))
                if (inputView.WindowToken != null)
                    inputMethodManager.HideSoftInputFromWindow(inputView.WindowToken, 0);
        }


        public static void ShowKeyboard(View inputView)
        {
            using (var inputMethodManager = (InputMethodManager)inputView.Context.GetSystemService(Context.InputMethodService))
                inputMethodManager.ShowSoftInput(inputView, ShowFlags.Implicit);
        }


        /// <summary>
        /// Each call subscribes another EditorAction handler, so repeated calls on one EditText run
        /// the logic once per subscription.
        /// </summary>
        public static void SetEditorAction(EditText editText, ITextEditor iTextEditor)
        {
            // Precondition: iTextEditor must be a VisualElement, or this cast throws
            // InvalidCastException.
            var element = (Xamarin.Forms.VisualElement)iTextEditor;
            switch (iTextEditor.KeyboardActionType)
            {
                case KeyboardActionType.Go:
                    editText.ImeOptions = ImeAction.Go;
                    break;
                case KeyboardActionType.Next:
                    editText.ImeOptions = ImeAction.Next;
                    break;
                case KeyboardActionType.Send:
                    editText.ImeOptions = ImeAction.Send;
                    break;
                case KeyboardActionType.Search:
                    editText.ImeOptions = ImeAction.Search;
                    break;
                // Done and any unlisted action type fall back to ImeAction.Done.
                default:
                    editText.ImeOptions = ImeAction.Done;
                    break;
            }

            editText.EditorAction += (sender, args) =>
            {
                // Every type except Next drops focus at once; Next is handled by the delayed check
                // below.
                if (iTextEditor.KeyboardActionType != KeyboardActionType.Next)
                    element.Unfocus();

                // Before the command runs, the native text is pushed into the Forms Text property,
                // so the command sees the current value. Each `as` cast yields null for the other
                // control type, so only the matching line runs. For Entry-based elements,
                // Completed is also raised.
                if (iTextEditor.KeyboardActionCommand != null)
                {
                    ((Xamarin.Forms.IElementController)(element as Xamarin.Forms.Entry))?.SetValueFromRenderer(Xamarin.Forms.Entry.TextProperty, editText.Text);
                    ((Xamarin.Forms.IElementController)(element as ValderelDateEntry))?.SetValueFromRenderer(ValderelDateEntry.TextProperty, editText.Text);
                    (element as Xamarin.Forms.IEntryController)?.SendCompleted();
                    // The command always receives a null parameter.
                    iTextEditor.KeyboardActionCommand.Execute(null);
                }

                if (iTextEditor.KeyboardActionType == KeyboardActionType.Next)
                {
                    // After 100 ms on the main looper, the element is unfocused and the keyboard
                    // hidden only if it still has focus. When no next field took focus, Next
                    // therefore closes the keyboard.
                    new Handler(editText.Context.MainLooper).PostDelayed(() =>
                    {
                        if (element.IsFocused)
                        {
                            element.Unfocus();
                            AndroidUtils.HideKeyboard(editText);
                        }
                    },100);
                }
                else
                    AndroidUtils.HideKeyboard(editText);
            };
        }


        public static Drawable GetSelectableItemBackground(Context context, bool round)
        {
            // Borderless gives an unbounded ripple for round views; otherwise the bounded variant
            // is used. Only one attribute is requested, so index 0 reads it.
            var attrs = round ? new int[] { Android.Resource.Attribute.SelectableItemBackgroundBorderless } : new[] { Android.Resource.Attribute.SelectableItemBackground };
            using (var styledAttributes = context.ObtainStyledAttributes(attrs))
            {
                var backgroundDrawable = styledAttributes.GetDrawable(0);
                return backgroundDrawable;
            }
        }


        /// <summary>
        /// Returns true once the intent starts. Returns false after showing a localized error if no
        /// activity can handle it. Other exceptions propagate.
        /// </summary>
        public static async Task<bool> StartActivityAsync(Context context, Intent intent)
        {
            try
            {
                context.StartActivity(intent);
                return true;
            }
            catch (ActivityNotFoundException)
            {
                await MessageService.Instance.DisplayErrorMessageAsync(context.GetString(Resource.String.ActivityNotFound));
                return false;
            }
        }

    }
}
