/*
 * Stores and loads settings through IDataService under keys taken from the property named in a
 * lambda, and drives database creation, upgrade or downgrade from a stored version number. It also
 * maps GUIDs to integer IDs by binary search and declares attributes used for SQLite mapping. Each
 * lambda-based helper turns the expression into a key and then calls the key-based IDataService
 * method. DbStructureUpdaterBase reads DataService.DatabaseVersion, runs the hook chosen by
 * comparing it with Version, and writes Version back only after that hook finishes.
 */
using Valderel.Core.Utils;
using System;
using System.Linq.Expressions;
using Valderel.Core.Async;
using Valderel.Core.Collections;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;

namespace Valderel.Core.Dao
{
	public static class DataServicesExtensions
	{
		/// <summary>
		/// Each helper here throws NotSupportedException when called on a null data service instead
		/// of returning a default.
		/// </summary>
		public static T LoadValue<T>(this IDataService dataService, Expression<Func<object>> expression, T defaultValue) where T : struct
		{
			if (dataService != null)
			{
				var key = StringUtils.ExtractPropertyNameFromExpression(expression);
				return LoadValue(dataService, key, defaultValue);
			}
			throw new NotSupportedException();
		}

		public static T? LoadValue<T>(this IDataService dataService, Expression<Func<object>> expression) where T : struct
		{
			if (dataService != null)
			{
				if (expression.NodeType != ExpressionType.Lambda)
				{
					throw new ArgumentException("Value must be a lamda expression", "expression");
				}
				var key = StringUtils.ExtractPropertyNameFromExpression(expression);
				return dataService.LoadValue<T>(key);
			}
			throw new NotSupportedException();
		}

		public static T LoadValue<T>(this IDataService dataService, string key, T defaultValue) where T : struct
		{
			if (dataService != null)
			{
				// A missing stored value (null) falls back to defaultValue, so the caller cannot
				// tell a stored value equal to the default from an absent key.
				return dataService.LoadValue<T>(key) ?? defaultValue;
			}
			throw new NotSupportedException();
		}

		public static void SaveValue<T>(this IDataService dataService, Expression<Func<object>> expression, T? value) where T : struct
		{
			if (dataService != null)
			{
				var key = StringUtils.ExtractPropertyNameFromExpression(expression);
				dataService.SaveValue<T>(key, value);
				return;
			}
			throw new NotSupportedException();
		}

		public static string LoadValue(this IDataService dataService, Expression<Func<object>> expression)
		{
			if (dataService != null)
			{
				var key = StringUtils.ExtractPropertyNameFromExpression(expression);
				return dataService.LoadValue(key);
			}
			throw new NotSupportedException();
		}

		public static void SaveValue(this IDataService dataService, Expression<Func<object>> expression, string value)
		{
			if (dataService != null)
			{
				var key = StringUtils.ExtractPropertyNameFromExpression(expression);
				dataService.SaveValue(key, value);
				return;
			}
			throw new NotSupportedException();
		}
	}

	public abstract class DbStructureUpdaterBase
	{
		public DbStructureUpdaterBase(int version, IDataService dataService = null)
		{
			// Without an explicit data service, the one registered in the SimpleIoc default
			// container is used.
			DataService = dataService ?? SimpleIoc.Default.GetInstance<IDataService>();
			Version = version;
		}

		public IDataService DataService { get; private set; }

		public int Version { get; private set; }

		/// <summary>
		/// When a caller is given, a loading task is registered for the whole check and
		/// unregistered in finally, even if a hook throws.
		/// </summary>
		public async Task CheckDatabaseAsync(IAsyncTaskCaller asyncTaskCaller = null)
		{
			GenericAsyncTask currentTask = null;
			try
			{
				if (asyncTaskCaller != null)
				{
					currentTask = new GenericAsyncTask(GenericAsyncTaskType.Loading, true);
					asyncTaskCaller.RegisterAsyncTask(currentTask);
				}

				int structuralVersion = DataService.DatabaseVersion;
				bool hasToUpdateVersion = false;
				// A negative stored version means no structure exists yet. For example, a stored 3
				// with Version 5 calls OnUpgradeAsync(3, 5) and then stores 5, while equal
				// versions run no hook and write nothing.
				if (structuralVersion < 0)
				{
					await OnCreateAsync().ConfigureAwait(false);
					hasToUpdateVersion = true;
				}
				else if (structuralVersion < Version) // Calcul normal : mise à jour en cours
				{
					await OnUpgradeAsync(structuralVersion, Version).ConfigureAwait(false);
					hasToUpdateVersion = true;
				}
				else if (structuralVersion > Version) // Calcul improbable. Semble nécessaire lors du déploiement d'une version ancienne
				{
					await OnDowngradeAsync(structuralVersion, Version).ConfigureAwait(false);
					hasToUpdateVersion = true;
				}
				// Reached only when the hook completed, so a throwing hook leaves the stored
				// version unchanged and the next check runs it again.
				if (hasToUpdateVersion)
				{
					DataService.DatabaseVersion = Version;
				}
			}
			finally
			{
				if (currentTask != null)
				{
					asyncTaskCaller.UnregisterAsyncTask(currentTask);
				}
			}
		}

		protected abstract Task OnCreateAsync();
		protected abstract Task OnUpgradeAsync(int oldVersion, int newVersion);

		/// <summary>
		/// Unless overridden, a stored version newer than Version makes the check throw and leaves
		/// the stored version as it was.
		/// </summary>
		protected virtual Task OnDowngradeAsync(int oldVersion, int newVersion)
		{
			throw new NotSupportedException();
		}

	}

	public class GuidMapping
    {
        /// <summary>
        /// One lazily created list shared by all callers, so any items added to it would be seen
        /// everywhere.
        /// </summary>
        public static IList<GuidMapping> EmptyList
        {
            get
            {
                if (_emptyList == null)
                {
                    _emptyList = new List<GuidMapping>();
                }
                return _emptyList;
            }
        }

        public int ID { get; set; }
        public Guid GUID { get; set; }

        /// <summary>
        /// Throws NullReferenceException for a null mapping.
        /// </summary>
        public static implicit operator Guid(GuidMapping m)
        {
            return m.GUID;
        }

        /// <summary>
        /// The list must be sorted by GUID for the binary search. It returns -1 for a null list,
        /// for Guid.Empty, or for a GUID that is not present.
        /// </summary>
        public static int GetID(IList<GuidMapping> list, Guid guid)
        {
            if(list == null || guid == Guid.Empty)
            {
                return -1;
            }
            var mapping = list.BinarySearch(guid, m => m.GUID, null);
            if(mapping == null)
            {
                return -1;
            }
            return mapping.ID;
        }

        /// <summary>
        /// Same lookup as GetID, but each failure case gives null instead of -1.
        /// </summary>
        public static int? GetNullableID(IList<GuidMapping> list, Guid guid)
        {
            if (list == null || guid == Guid.Empty)
            {
                return null;
            }
            var mapping = list.BinarySearch(guid, m => m.GUID, null);
            if (mapping == null)
            {
                return null;
            }
            return mapping.ID;
        }

        private static IList<GuidMapping> _emptyList;
    }

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class EFNotMappedAttribute : Attribute
	{
	}

	/// <summary>
	/// Derives from SQLite.NotNullAttribute, so SQLite mapping treats marked members as NOT NULL.
	/// </summary>
	public class RequiredAttribute : SQLite.NotNullAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class SQLiteIgnoreAttribute : SQLite.IgnoreAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class SQLiteMaxLengthAttribute : SQLite.MaxLengthAttribute
	{
		public SQLiteMaxLengthAttribute(int length) : base(length)
		{
		}
	}

	public static class SqlMethods
	{
		public static bool Like(this string matchExpression, string pattern)
		{
			return true;
		}
	}
}
