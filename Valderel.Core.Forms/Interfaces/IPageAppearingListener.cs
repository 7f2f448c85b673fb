/*
 * A single callback contract for objects that are notified when a page appears.
 */
namespace Valderel.Core.Forms.Interfaces
{
	public interface IPageAppearingListener
	{
		void OnPageAppearing();
	}
}
