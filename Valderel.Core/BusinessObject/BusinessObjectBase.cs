using System;
using GalaSoft.MvvmLight;
using SQLite;

namespace Valderel.Core.BusinessObject
{
    /// <summary>
    ///     Business object base. This is the root class for all data object in the application.
    ///     Every business is stored in SQLite Database. There may be DAO/Web services layers above that because they have
    ///     another origin, but don't implement this class in
    ///     this case.
    /// </summary>
    public abstract class BusinessObjectBase : ObservableObject, IBusinessObject
    {
        #region Fields

        /// <summary>
        /// Defaults to 0, which IsKeyEmpty treats as not yet stored, since AutoIncrement assigns
        /// the ID on insert.
        /// </summary>
        int _id;

        /// <summary>
        /// Guid.Empty means no GUID has been assigned.
        /// </summary>
        Guid _guid = Guid.Empty;

        /// <summary>
        /// MinValue marks an object that has never been updated.
        /// </summary>
        DateTime _lastUpdateDate = DateTime.MinValue;

        #endregion

        #region Properties

        /// <summary>
        ///     Sets the business object's ID
        ///     It's very important to note that the ID field is a Primary Key and a UNIQUE key too, to match the data structure
        ///     given by the webserivce.
        ///     Please see this link for further info : https://forums.xamarin.com/discussion/48649/sqlite-pcl-no-primary-key-defined-for-primary-key-property
        /// </summary>
        /// <value>The I.</value>
        [PrimaryKey]
        [AutoIncrement]
        public int ID
        {
            get { return _id; }
            // Set raises PropertyChanged only when the value actually changes.
            set { Set(ref _id, value); }
        }

        /// <summary>
        ///     Gets or sets the general unique identifier.
        /// </summary>
        /// <value>The general unique identifier.</value>
        public Guid GUID
        {
            get { return _guid; }
            set { Set(ref _guid, value); }
        }

        /// <summary>
        /// The key is boxed ID, so two objects compare by ID value only through Equals, not by
        /// reference.
        /// </summary>
        protected object Key => ID;

        protected bool IsKeyEmpty => ID == 0;

        public DateTime LastUpdateDate
        {
            get { return _lastUpdateDate; }
            set { Set(ref _lastUpdateDate, value); }
        }

        #endregion

        #region Class life cycle

        /// <summary>
        /// Empty hook for subclasses to override after an object is loaded; the base does nothing.
        /// </summary>
        public virtual void OnLoaded()
        {
        }

        #endregion
    }
}
