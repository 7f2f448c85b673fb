using System.Threading.Tasks;

namespace Valderel.Core.Contact
{
    /// <summary>
    /// Each call returns a bool telling whether the platform could open its phone, SMS or e-mail
    /// screen.
    /// </summary>
    public interface IContactService
    {
		/// <summary>
		/// Appelle l'interface du téléphone.
		/// </summary>
		Task<bool> CallAsync(string phoneNumber);

		/// <summary>
		/// Appelle l'interface du SMS.
		/// </summary>
		Task<bool> SendMessageAsync(string phoneNumber);

		/// <summary>
		/// Appelle l'interface du email.
		/// </summary>
		Task<bool> SendEmailAsync(string email);
	}
}
