/*
 * Resolves the IContactService from the SimpleIoc default container on each access.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Contact
{
	public class ContactService
	{
		public static IContactService Instance
		{
			get
			{
				return SimpleIoc.Default.GetInstance<IContactService>();
			}
		}
	}
}
