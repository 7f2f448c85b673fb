/*
 * Extends any object with a display string. It looks up "<TypeName>_<value>" in a ResourceManager
 * that it finds by reflection in the value's assembly, and falls back to ToString when no entry
 * exists. Resolved managers are cached per type, so each type uses reflection only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Reflection;

namespace Valderel.Core.Localization
{
    public static class EnumLocalizer
    {
        static EnumLocalizer()
        {
            ResourceManagerCache = new Dictionary<string, ResourceManager>();
        }

        /// <summary>
        /// Keyed by assembly-qualified type name, so two types from the same assembly get separate
        /// entries that resolve to the same manager.
        /// </summary>
        static Dictionary<string, ResourceManager> ResourceManagerCache { get; set; }

        private static ResourceManager GetResourceManager(Type type)
        {
            ResourceManager result;
            if (ResourceManagerCache.TryGetValue(type.AssemblyQualifiedName, out result))
                return result;
            var assembly = type.GetTypeInfo().Assembly;
            // Single requires exactly one manifest resource ending in ".resources"; if there are
            // none or several, it throws InvalidOperationException.
            var className = assembly.GetManifestResourceNames()
                .Single(r => r.EndsWith(".resources"))
                ?.Replace(".resources", "");
            // The class name is the resource name with the suffix removed, for example
            // "A.Properties.Resources.resources" becomes "A.Properties.Resources", and the code
            // reads that class's static ResourceManager property.
            result =
                (ResourceManager)assembly.GetType(className).GetTypeInfo()
                    .GetDeclaredProperty("ResourceManager")
                    .GetValue(null);
            ResourceManagerCache[type.AssemblyQualifiedName] = result;
            return result;
        }

        public static string LocalizeValue(this object value)
        {
            if (value == null)
            {
                return "";
            }
            var type = value.GetType();
            var resourceManager = GetResourceManager(type);
            var defaultValue = value.ToString();
            if (resourceManager != null)
            {
                // For enum Color with value Red, the key is "Color_Red"; if that key has no entry,
                // the result is "Red".
                var valueName = type.Name + "_" + value.ToString();
                return resourceManager.GetString(valueName) ?? defaultValue;
            }
            return defaultValue;
        }
    }
}
