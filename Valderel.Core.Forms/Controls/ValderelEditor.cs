/*
 * A bindable Xamarin.Forms view holding editable text that can be replaced by text fetched from a
 * bound provider. DisplayHelpAsync passes the current Text to the provider and, on a non-null
 * reply, writes it back through the two-way Text property; errors are shown as messages rather
 * than thrown to the caller.
 */
using System;
using System.Threading.Tasks;
using Valderel.Core.Collections;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelEditor : View
    {
        /// <summary>
        /// Two-way by default, so assignments made in DisplayHelpAsync flow back to a bound source.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: "Text",
                returnType: typeof (string),
                declaringType: typeof (Entry),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DisplayableItemProviderProperty =
            BindableProperty.Create(
                propertyName: "DisplayableItemProvider",
                returnType: typeof (IDisplayableItemProvider),
                declaringType: typeof (ValderelEditor),
                defaultValue: default(IDisplayableItemProvider),
                defaultBindingMode: BindingMode.OneWay);

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public IDisplayableItemProvider DisplayableItemProvider
        {
            get { return (IDisplayableItemProvider) GetValue(DisplayableItemProviderProperty); }
            set { SetValue(DisplayableItemProviderProperty, value); }
        }

        public void UpdateHeight()
        {
            // Asks the layout to measure this view again after its content size has changed.
            InvalidateMeasure();
        }

        public async Task DisplayHelpAsync()
        {
            try
            {
                var result = await DisplayableItemProvider.GetTextAsync(Text);
                // A null result leaves the current text unchanged.
                if (result != null)
                {
                    Text = result;
                }
            }
            catch (Exception exception)
            {
                // Also catches the null-reference error raised when no provider is set.
                await MessageService.Instance.DisplayErrorMessageAsync(exception);
            }
        }
    }
}
