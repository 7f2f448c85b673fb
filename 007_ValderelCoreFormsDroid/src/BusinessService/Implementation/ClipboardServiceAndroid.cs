using Valderel.Core.BusinessService.Interface;

namespace Valderel.Core.Forms.Droid.BusinessService.Implementation
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class ClipboardServiceAndroid : IClipboardService
    {
    }
}
