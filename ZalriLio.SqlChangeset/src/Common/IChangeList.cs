using System;
using System.Collections.Generic;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// List of changed files.
	/// </summary>
	public interface IChangeList : IDisposable
	{
		/// <summary>
		/// Fired when a file status is updated.
		/// </summary>
		event EventHandler<FileStatusChangedEventArgs> FileStatusChanged;

		/// <summary>
		/// Check out the specified files to the client, if they are up to do.
		/// </summary>
		/// <param name="fileNames">The name of the files to check-out, in the source control repository.</param>
		/// <param name="checkOnly">true to perfom only a check, without checking out the files.</param>
		/// <returns>A dictionary of file names against a <see cref="CheckOutResult"/> indicating whether the file was checked out or not.</returns>
		IDictionary<string, CheckOutResult> CheckOutIfUpToDate(ICollection<string> fileNames, bool checkOnly);

		/// <summary>
		/// Checks in the specified files.
		/// </summary>
		/// <param name="fileNames">The files to check-in.</param>
		/// <param name="comment">The check-in comment to be used.</param>
		/// <returns>True if the files were checked in, or false if not.</returns>
		bool CheckIn(ICollection<string> fileNames, string comment);

		/// <summary>
		/// Lists the files below the specified directory (paths only, not the semicolon notation used for SQL files).
		/// </summary>
		/// <param name="directory">The directory to list the contents of.</param>
		/// <returns>The full paths file names of the files (but not directories) inside the specified directory.</returns>
		ICollection<FileWithStatus> ListFiles(string directory);

		/// <summary>
		/// Lists the sub-directories of the specified directory (paths only, not the semicolon notation used for SQL files).
		/// </summary>
		/// <param name="directory">The directory to list the contents of.</param>
		/// <returns>The full paths of the sub-directories (but not files) inside the specified directory.</returns>
		ICollection<string> ListSubdirectories(string directory);

		/// <summary>
		/// Gets the current change status of the specified files.
		/// </summary>
		/// <param name="fileNames">The files to return the statuses of.</param>
		/// <returns>The files, and their changelist statuses (note that this may be older than the current source control status).</returns>
		IDictionary<string, Change> GetFileStatus(ICollection<string> fileNames);

		/// <summary>
		/// Gets the directories in the current change sets that file comparisons run on - all other files inside Sql Changeset
		/// are ignored.
		/// </summary>
		/// <returns>The covered directories.</returns>
		IList<string> GetCoveredDirectories();

		/// <summary>
		/// Returns true if the path specified is covered by (relevant to) the changeset, rather than being excluded
		/// from changeset operation.
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>True if the path is covered by the changeset, otherwise False.</returns>
		bool IsPathCovered(string path);

		/// <summary>
		/// Returns the list of files with changes in the pending changesets.
		/// </summary>
		/// <returns>The list of files with changes in the pending changesets.</returns>
		ICollection<FileWithStatus> ListChangedFiles();

		/// <summary>
		/// Unchecks out the specified fiiles after they have been checked out.
		/// </summary>
		/// <param name="fileNames">The file paths to uncheck out.</param>
		void UncheckOut(ICollection<string> fileNames);

		/// <summary>
		/// Shows the source control file comparison for the specified file.
		/// </summary>
		/// <param name="fileName">The file to show the comparison for.</param>
		void ShowDiff(string fileName);

		/// <summary>
		/// Refeshes the specified directory and its local and server status.
		/// </summary>
		/// <param name="directory">The directory to refresh.</param>
		/// <remarks>
		/// Refreshing also updates the file change status from actually checking the local file system, so if the
		/// contents of a file may have changed, this should be the only way it is refreshed. Change status events are
		/// fired for every file examined on the file system as a result of the refresh.
		/// </remarks>
		void Refresh(string directory);

		/// <summary>
		/// Gets the directory from source control, overwriting local files on confirmation, but only writing
		/// non-existing files if the user does not confirm overwrite (use this function to download new files from
		/// source control if unsure whether the files exist).
		/// </summary>
		/// <param name="directory">The directory to retrieve the contents of.</param>
		void GetLatestVersion(string directory);
	}
}
