/*
 * Saves and loads typed application settings by key in the shared CrossSettings.Current store.
 * Save and load dispatch on the generic type, with one branch per supported primitive, and throw
 * NotImplementedException for any other type. Enums are stored as their name strings and parsed
 * back by name, so the two methods must stay in step. A null on save removes the key, and a
 * missing or default value comes back as null on load.
 */
namespace Valderel.Core.Forms.Dao
{
    using System;
    using System.Reflection;
    using Plugin.Settings;

    using Valderel.Core.Dao;

    /// <summary>
    /// Default settings implementation using <see cref="CrossSettings"/>.
    /// </summary>
    public abstract class DataServiceFormsBase : DataServiceBase
    {
        /// <inheritdoc/>
        public override T? LoadValue<T>(string key)
        {
            // Enums are checked first because the type comparisons below never match an enum type,
            // and the setting is stored as the enum's name rather than its number.
            if (typeof(T).GetTypeInfo().IsSubclassOf(typeof(Enum)))
            {
                string result = CrossSettings.Current.GetValueOrDefault(key, null);

                // A missing, empty or whitespace setting reads as null. A stored name that matches
                // no enum member makes Enum.Parse throw.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // Parsing ignores case, so a stored "red" still matches a member named Red.
                    return (T)Enum.Parse(typeof(T), result, true);
                }
                else
                {
                    return null;
                }
            }

            // Each branch reads with the type's default as the fallback, so an absent key returns
            // that default and is then mapped to null below.
            object value = null;

            if (typeof(T) == typeof(bool))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, false);
            }
            else if (typeof(T) == typeof(DateTime))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(DateTime));
            }
            else if (typeof(T) == typeof(decimal))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(decimal));
            }
            else if (typeof(T) == typeof(double))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(double));
            }
            else if (typeof(T) == typeof(float))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(float));
            }
            else if (typeof(T) == typeof(Guid))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(Guid));
            }
            else if (typeof(T) == typeof(int))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(int));
            }
            else if (typeof(T) == typeof(long))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, default(long));
            }
            else if (typeof(T) == typeof(string))
            {
                value = CrossSettings.Current.GetValueOrDefault(key, null);
            }
            else
            {
                // The supported types must match the SaveValue list; a type added in one method
                // and not the other fails only at run time.
                throw new NotImplementedException(typeof(T).FullName);
            }

            // A stored value equal to default(T) also reads as null. For example, saving the int 0
            // and loading it back gives null, as do false, Guid.Empty and default(DateTime).
            if (object.Equals(value, default(T)))
            {
                return null;
            }

            return (T?)value;
        }

        /// <inheritdoc/>
        public override string LoadValue(string key)
        {
            return CrossSettings.Current.GetValueOrDefault(key, null);
        }

        /// <inheritdoc/>
        public override void SaveValue<T>(string key, T? value)
        {
            // A null value means "no setting", so the key is removed instead of storing a
            // placeholder.
            if (value.HasValue)
            {
                object valueObject = value.Value;

                // Enums are written with ToString(), which gives the member name that LoadValue
                // parses back.
                if (valueObject is Enum)
                {
                    CrossSettings.Current.AddOrUpdateValue(key, valueObject.ToString());
                }
                else if (typeof(T) == typeof(bool))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (bool)valueObject);
                }
                else if (typeof(T) == typeof(DateTime))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (DateTime)valueObject);
                }
                else if (typeof(T) == typeof(decimal))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (decimal)valueObject);
                }
                else if (typeof(T) == typeof(double))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (double)valueObject);
                }
                else if (typeof(T) == typeof(float))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (float)valueObject);
                }
                else if (typeof(T) == typeof(Guid))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (Guid)valueObject);
                }
                else if (typeof(T) == typeof(int))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (int)valueObject);
                }
                else if (typeof(T) == typeof(long))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (long)valueObject);
                }
                else if (typeof(T) == typeof(string))
                {
                    CrossSettings.Current.AddOrUpdateValue(key, (string)valueObject);
                }
                else
                {
                    throw new NotImplementedException(typeof(T).FullName);
                }
            }
            else
            {
                // Removing the key makes a later LoadValue return null.
                CrossSettings.Current.Remove(key);
            }
        }

        /// <inheritdoc/>
        public override void SaveValue(string key, string value)
        {
            // An empty string is stored as is; only null removes the key.
            if (value != null)
            {
                CrossSettings.Current.AddOrUpdateValue(key, value);
            }
            else
            {
                CrossSettings.Current.Remove(key);
            }
        }
    }
}
