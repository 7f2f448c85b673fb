/*
 * Button subclass adding no members, so it behaves as a plain Button.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelSystemButton : Button
    {
    }
}
