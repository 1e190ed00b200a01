using ZalriLio.SqlChangeset.Common;

namespace ZalriLio.SqlChangeset
{
	/// <summary>
	/// A changeset related event.
	/// </summary>
	public class SourceControlEvent
	{
		/// <summary>
		/// The path to the file that triggered this event.
		/// </summary>
		public readonly string FileName;

		/// <summary>
		/// The event type.
		/// </summary>
		public readonly SourceControlStatus Status;

		/// <summary>
		/// Creates a new instance of an event.
		/// </summary>
		public SourceControlEvent(string fileName, SourceControlStatus status)
		{
			// Rejects a null path so every event carries a file name.
			if (fileName == null)
			{
				throw new System.ArgumentNullException("fileName");
			}

			FileName = fileName;
			Status = status;
		}
	}
}
