/*
 * Android storage backend for the shared data service. It gives the base class a database file in
 * the app's private database folder. It clears the app's default shared preferences, creates the
 * database by opening it once, and drops it by deleting the file.
 */
using Android.App;
using Android.Content;
using Android.Database.Sqlite;
using Android.Preferences;
using Valderel.Core.Forms.Dao;
using System.IO;

namespace Valderel.Core.Forms.Droid.Dao
{
    internal sealed class DataServiceAndroid : DataServiceFormsBase
    {
        private const string DatabaseName = "ApplicationDb";
        private string _dataBasePath;

        private static ISharedPreferences Preferences
        {
            get
            {
                return PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
            }
        }

        protected override string DataBasePath
        {
            get
            {
                if (_dataBasePath == null)
                {
                    // The path is looked up once and then cached. The getter is lazy because the
                    // constructor's Initialize call can read it before any field initialiser would
                    // run.
                    _dataBasePath = global::Android.App.Application.Context.GetDatabasePath(DatabaseName).AbsolutePath;
                }
                return _dataBasePath;
            }
        }

        public DataServiceAndroid()
        {
            // Initialize comes from the base class and runs in the constructor, so the overrides
            // below are in use as soon as the object exists.
            this.Initialize();
        }

        protected override void DeleteAllValues()
        {
            ISharedPreferencesEditor preferencesEditor = Preferences.Edit();

            preferencesEditor.Clear();
            // Commit writes the cleared preferences to disk before returning.
            preferencesEditor.Commit();
        }

        protected override void CreateDatabase()
        {
            // The database is opened and closed at once, only so that the file exists at
            // DataBasePath.
            using (global::Android.App.Application.Context.OpenOrCreateDatabase(DatabaseName, FileCreationMode.Private, null))
            {
            }
        }

        protected override void DropDatabaseFile()
        {
            if (File.Exists(DataBasePath))
            {
                File.Delete(DataBasePath);
            }
        }
    }
}
