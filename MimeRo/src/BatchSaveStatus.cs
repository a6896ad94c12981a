namespace MimeRo
{
	/// <summary>
	/// Summary description for BatchSaveStatus.
	/// </summary>
	public enum BatchSaveStatus
	{
		SAVE_SUCCESS,
		SAVE_WARNING,
		SAVE_ERROR
	}
}
