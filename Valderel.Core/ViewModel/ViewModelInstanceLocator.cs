/*
 * Keeps a reference count for each view model instance so that it can be found by its Key while
 * any registration is outstanding. Each RegisterViewModelInstance call should be balanced by an
 * UnregisterViewModelInstance call, and the entry is dropped when the count falls back to zero.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.ViewModel
{
    public static class ViewModelInstanceLocator
    {
        static ViewModelInstanceLocator()
        {
            References = new Dictionary<ValderelViewModelBase, int>();
        }

        #region  Reference

        /// <summary>
        /// Number of outstanding registrations per instance, where every stored count is at least
        /// 1.
        /// </summary>
        private static Dictionary<ValderelViewModelBase, int> References { get; set; }

        public static void RegisterViewModelInstance(ValderelViewModelBase viewModelInstance)
        {
            var referenceCount = 0;
            if (!References.TryGetValue(viewModelInstance, out referenceCount))
            {
                References[viewModelInstance] = 1;
            }
            else
            {
                References[viewModelInstance] = referenceCount + 1;
            }
        }

        public static void UnregisterViewModelInstance(ValderelViewModelBase viewModelInstance)
        {
            var referenceCount = 0;
            // An instance that is not present is ignored. Registered twice it holds 2, one
            // unregister leaves 1, and the next removes it.
            if (References.TryGetValue(viewModelInstance, out referenceCount))
            {
                if (referenceCount == 1)
                {
                    References.Remove(viewModelInstance);
                }
                else
                {
                    References[viewModelInstance] = referenceCount - 1;
                }
            }
        }

        public static ValderelViewModelBase GetViewModelInstance(String key)
        {
            // A linear scan comparing Key strings, which returns the first match or throws
            // KeyNotFoundException when none matches.
            foreach (var reference in References)
            {
                if (reference.Key.Key == key)
                {
                    return reference.Key;
                }
            }

            throw new KeyNotFoundException(key);
        }

        #endregion
    }
}
