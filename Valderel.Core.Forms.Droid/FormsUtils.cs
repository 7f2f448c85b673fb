/*
 * Reads VisualElement's public static IsFocusedPropertyKey field by reflection on first access and
 * caches it for later calls.
 */
using System.Reflection;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Droid
{
    public static class FormsUtils
    {

        private static BindablePropertyKey _isFocusedPropertyKey;

        public static BindablePropertyKey IsFocusedPropertyKey
        {
            get
            {
                // Lazy lookup: if the field is absent, GetField returns null and GetValue throws.
                if (_isFocusedPropertyKey == null)
                    _isFocusedPropertyKey = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.Static).GetValue(null);

                return _isFocusedPropertyKey;
            }
        }
    }
}
