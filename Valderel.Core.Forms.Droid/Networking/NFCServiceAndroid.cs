/*
 * Android NFC service with no Windows-tag support: writing throws NotSupportedException, and
 * subscribing stores nothing, so handlers are never called.
 */
using Valderel.Core.Networking;
using System;
using System.Threading.Tasks;

namespace Valderel.Core.Forms.Droid.Networking
{
    public class NFCServiceAndroid : INFCService
    {
        #region Constructeurs

        public NFCServiceAndroid() { }

        #endregion

        public Task<bool> WriteWindowsTagAsync(string subtype, string text)
        {
            throw new NotSupportedException();
        }

        public void SubscribeForWindowsMessage(string subtype, Action<string> handler)
        {
        }
    }
}
