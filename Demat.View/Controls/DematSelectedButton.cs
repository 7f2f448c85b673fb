/*
 * A selected button that takes its surround and background colours from the application's
 * DematPink and DematBlue resources, with white text.
 */
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class DematSelectedButton : ValderelSelectedButton
    {
        public DematSelectedButton()
        {
            object color;
            Application.Current.Resources.TryGetValue("DematPink", out color);
            // If the key is missing or the value is not a Color, the check fails and the base
            // default stays in place.
            if (color is Color)
            {
                AroundButtonColor = (Color)color;
            }

            Application.Current.Resources.TryGetValue("DematBlue", out color);
            if (color is Color)
            {
                BackgroundButtonColor = (Color)color;
            }

            TextColor = Color.White;
        }
    }
}
