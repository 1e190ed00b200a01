using System;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Source control statuses (for files).
	/// </summary>
	/// <remarks>
	/// Also used for colour coding file items in lists (and **should** have the same bitmask status as the file the most closely resembles), so the
	/// status that best matches sync state must come first in a multiple flag status (even though this goes against the nature of most bitwise
	/// enumerations), e.g. Checkedout must be returned before Outmultiple, Controlled, and/or OutByUser, and it should be the flag returned to
	/// show in the list.
	/// </remarks>
	[Flags]
	public enum SourceControlStatus
	{
		/// <summary>
		/// Invalid.
		/// </summary>
		Invalid = -1,

		/// <summary>
		/// Nothing special, file isn't checked in or being tracked at all.
		/// </summary>
		None = 0,

		/// <summary>
		/// Checked in, not currently checked out by anybody.
		/// </summary>
		Controlled = 1,

		/// <summary>
		/// Checked out for edit (as opposed to in the process of being sent for checkin).
		/// </summary>
		Checkedout = 2,

		/// <summary>
		/// Checked out by another user (can only be checked out by yourself, unless multiple/exclusive).
		/// </summary>
		Outother = 4,

		/// <summary>
		/// Checked out exclusively (only the user or administrator can release can turn exclusive checkout off).
		/// </summary>
		Outexclusive = 8,

		/// <summary>
		/// Checked out multiple times (can now be checked out by more than one user).
		/// </summary>
		Outmultiple = 16,

		/// <summary>
		/// File/folder is out of date with version on server.
		/// </summary>
		Outofdate = 32,

		/// <summary>
		/// Deleted from server (and not shared with any other solutions - i.e. being deleted).
		/// </summary>
		Deleted = 64,

		/// <summary>
		/// File is bound to scripting library file.
		/// </summary>
		Locked = 128,

		/// <summary>
		/// File has been merged.
		/// </summary>
		Merged = 256,

		/// <summary>
		/// Shared with another library project.
		/// </summary>
		Shared = 512,

		/// <summary>
		/// Pinned to a specific version.
		/// </summary>
		Pinned = 1024,

		/// <summary>
		/// Modified locally.
		/// </summary>
		Modified = 2048,

		/// <summary>
		/// Checked out, but only by yourself.
		/// </summary>
		Outbyuser = 4096,

		/// <summary>
		/// Merging is not supported on this file.
		/// </summary>
		Nomerge = 8192
	}
}
