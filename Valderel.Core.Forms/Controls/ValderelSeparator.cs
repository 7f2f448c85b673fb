/*
 * A BoxView subtype with no added behaviour, usable as a distinct separator type.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelSeparator : BoxView
    {
        public ValderelSeparator()
        {
        }
    }
}
