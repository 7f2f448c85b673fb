/*
 * Each method builds an implicit intent and hands it to AndroidUtils.StartActivityAsync on the
 * current activity, returning that call's bool result as is.
 */
using Plugin.CurrentActivity;
using System.Threading.Tasks;
using Valderel.Core.Contact;

using Android.Content;
using Android.Net;

namespace Valderel.Core.Forms.Droid.Contact
{
    public class ContactServiceAndroid : IContactService
    {
        public async Task<bool> CallAsync(string phoneNumber)
        {
            var uri = Uri.Parse($"tel:{phoneNumber}");

            // ActionCall dials the number straight away instead of opening the dialer with the
            // number filled in.
            var intent = new Intent(Intent.ActionCall, uri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }

        public async Task<bool> SendMessageAsync(string phoneNumber)
        {
            var uri = Uri.Parse($"sms:{phoneNumber}");

            var intent = new Intent(Intent.ActionView, uri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }

        public async Task<bool> SendEmailAsync(string email)
        {
            // The message/rfc822 type limits the apps offered to email clients, and ExtraEmail has
            // to be a string array, even for a single address.
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new[] { email });

            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }
    }
}
