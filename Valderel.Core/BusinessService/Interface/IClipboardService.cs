using System;

namespace Valderel.Core.BusinessService.Interface
{
    /// <summary>
    /// The platform implements this to place text on the system clipboard.
    /// </summary>
    public interface IClipboardService
    {
        /// <summary>
        /// Appelle l'interface du clipboard
        /// </summary>
        void SetText(String str);
    }
}
