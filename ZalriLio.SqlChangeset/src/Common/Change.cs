using System;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Status of a file.
	/// </summary>
	public enum Change
	{
		/// <summary>
		/// Doesn't exist anywhere.
		/// </summary>
		NoFile,	// Nothing.

		/// <summary>
		/// Exists in source controlled, no modifications locally (Present Version + Local Modified = NO).
		/// </summary>
		NoChange, // AKA Sync.

		/// <summary>
		/// Exists in source control, with changes locally (Present Version + Local Modified = YES to YES and Server Version
		/// == * or to Is Modified On Server).
		/// </summary>
		Modified, // In Edit.

		/// <summary>
		/// Exists in source control, changed locally and on the server (Present Version + Local Modified = YES to NO and
		/// Server Version == * or to Is Modified On Server).
		/// </summary>
		Renegade, // changed locally and on the server.

		/// <summary>
		/// This is a file that's never been added to source control, but exists locally, but not on the server.
		/// </summary>
		Created, // Doesn't exist on server; exists locally; marked untracked.

		/// <summary>
		/// Deleted in source control.
		/// </summary>
		Deleted, // Doesn't exist in server; doesn't exist locally; original versions exist on server.

		/// <summary>
		/// This is a file that exists on the server but has been deleted locally.  An added
		/// file may also be considered 'Missing', since it exists on the server, but not locally.
		/// This should be a red or 'changed' status (since it will change on the server when
		/// checked in).
		/// </summary>
		Missing
	}
}
