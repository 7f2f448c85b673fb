using GalaSoft.MvvmLight;
using SQLite;

namespace Valderel.Core.BusinessObject
{
    /// <summary>
    /// Editable business object base.
    /// Editable objects from the application (not automatically downloaded).
    /// For example, favorites objects.
    /// </summary>
    public abstract class EditableBusinessObjectBase : BusinessObjectBase
    {
        #region Fields

        /// <summary>
        /// Unknown is the starting state until something assigns LocalState.
        /// </summary>
        EditableObjectState _localState = EditableObjectState.Unknown;

        #endregion

        #region Properties

        public EditableObjectState LocalState
        {
            get { return _localState; }
            set
            {
                // Set returns true only when the value changes, so the hook does not fire when the
                // same state is assigned again.
                if (Set(ref _localState, value))
                {
                    OnLocalStateChanged();
                }
            }
        }

        #endregion

        #region Class life cycle

        /// <summary>
        /// Runs after PropertyChanged has been raised for LocalState.
        /// </summary>
        public virtual void OnLocalStateChanged()
        {
        }

        #endregion
    }
}
