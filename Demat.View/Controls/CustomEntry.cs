/*
 * An Entry subclass that adds nothing to the standard Xamarin.Forms Entry.
 */
using Xamarin.Forms;

namespace Demat.View.Controls
{
	public class CustomEntry:Entry
	{
		public CustomEntry()
		{ }
	}
}
