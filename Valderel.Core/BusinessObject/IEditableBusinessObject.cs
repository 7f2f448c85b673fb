namespace Valderel.Core.BusinessObject
{
	/// <summary>
	/// Local sync state of a record; Unknown is -1 so that 0 stays Pending.
	/// </summary>
	public enum EditableObjectState
	{
		Unknown = -1,
		Pending = 0,
		Added = 1,
		Sending = 2,
		Sent = 3
	}

	public interface IEditableBusinessObject : IBusinessObject
    {
		/// <summary>
		/// Status en fonction des tâches local pour synchronisation
		/// </summary>
		EditableObjectState LocalState { get; set; }
	}
}
