/*
 * Button that raises every Clicked event as a GotFocus event with empty args, so focus-container
 * consumers treat a click as gaining focus.
 */
using System;

using Xamarin.Forms;

using Valderel.Core.Forms.Interfaces;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelButton : Button
        , IFocusContainer
    {
        public event EventHandler<System.EventArgs> GotFocus;

        public ValderelButton()
        {
            this.Clicked += (s, e) => this.GotFocus?.Invoke(this, EventArgs.Empty);
        }
    }
}
