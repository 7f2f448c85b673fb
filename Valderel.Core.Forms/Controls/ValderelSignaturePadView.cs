/*
 * Holds an image-producing delegate supplied through Initialize, and GetImage invokes it, so
 * Initialize must be called first.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelSignaturePadView : View
    {

        private Func<Stream> GetImageFunc { get; set; }

        public void Initialize(Func<Stream> getImageFunc)
        {
            GetImageFunc = getImageFunc;
        }

        public Stream GetImage()
        {
            return GetImageFunc.Invoke();
        }
    }
}
