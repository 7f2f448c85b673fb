/*
 * A hidden-by-default transparent button whose Clicked event runs SetActivePanelAction through an
 * event trigger.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelMultiPanelBackButton : ValderelTransparentButton
    {
        internal int PanelIndex { get; set; } = -1;

        public ValderelMultiPanelBackButton()
        {
            // The style must already exist in application resources under this key before any
            // button is constructed.
            Style = (Style)Application.Current.Resources["MultiPanelBackButtonStyle"];
            EventTrigger trigger = new EventTrigger { Event = "Clicked" };
            trigger.Actions.Add(new Triggers.SetActivePanelAction());
            Triggers.Add(trigger);

            IsVisible = false;
        }
    }
}
