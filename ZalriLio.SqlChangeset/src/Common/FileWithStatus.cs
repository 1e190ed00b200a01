using System;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// A file path and its status.
	/// </summary>
	[Serializable]
	public class FileWithStatus
	{
		/// <summary>
		/// The path to the file.
		/// </summary>
		public readonly string FileName;

		/// <summary>
		/// Whether the file has changed since the change list was last refreshed.
		/// </summary>
		public readonly Change Change;

		/// <summary>
		/// Creates a new instance of a file and change status.
		/// </summary>
		public FileWithStatus(string fileName, Change change)
		{
			// A null path is rejected up front so FileName is never null for consumers keying or
			// comparing on it.
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			FileName = fileName;
			Change = change;
		}
	}
}
