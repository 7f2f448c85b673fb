/*
 * Declares writing text as a Windows tag under a subtype, and subscribing string handlers per
 * subtype.
 */
using System;
using System.Threading.Tasks;

namespace Valderel.Core.Networking
{
    public interface INFCService
    {
        Task<bool> WriteWindowsTagAsync(string subtype, string text);

        void SubscribeForWindowsMessage(string subtype, Action<string> handler);
    }
}
