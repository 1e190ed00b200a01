namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Status from checking-out a file.
	/// </summary>
	public enum CheckOutResult
	{
		/// <summary>
		/// The file was checked out.
		/// </summary>
		CheckedOut,

		/// <summary>
		/// The file is out of date (that means that it has never been checked-in/needs to be refreshed from server).
		/// </summary>
		OutOfDate,

		/// <summary>
		/// The file is locked for someone else's exclusive use.
		/// </summary>
		ExclusiveLock,

		/// <summary>
		/// The file doesn't exist.
		/// </summary>
		NoFile,

		/// <summary>
		/// Unspecified failure.
		/// </summary>
		Failed
	}
}
