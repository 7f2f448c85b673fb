/*
 * Same list, but it keeps cell elements instead of recycling them.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelListViewRetainElement : ValderelListView
    {
        public ValderelListViewRetainElement() : base(ListViewCachingStrategy.RetainElement)
        {
        }
    }
}
