using System;
using System.Collections.Generic;
using System.Threading;
using ZalriLio.SqlChangeset.Common;

namespace ZalriLio.SqlChangeset
{
	/// <summary>
	/// An active source control session.
	/// </summary>
	public interface ISession : IDisposable
	{
		/// <summary>
		/// The path to the open project.
		/// </summary>
		OpenProjectInfo ProjectOpen { get; }

		/// <summary>
		/// The thread the session is running on.
		/// </summary>
		Thread Thread { get; }

		/// <summary>
		/// Prompts for the compare project (usually due to missing project).
		/// </summary>
		/// <param name="oldProject">the old project (can be null).</param>
		/// <returns>The project chosen by the user.</returns>
		OpenProjectInfo GetProjectPath(OpenProjectInfo oldProject);

		/// <summary>
		/// Opens the given source control project.
		/// </summary>
		/// <param name="openProject">The project to open.</param>
		/// <returns>The opened project.</returns>
		OpenProjectInfo OpenProject(OpenProjectInfo openProject);

		/// <summary>
		/// Closes the active source control project.
		/// </summary>
		void CloseProject();

		/// <summary>
		/// Returns a list of folders in the given working folder directory filtering out any files and optionally recursing
		/// in to sub-folders.
		/// </summary>
		/// <param name="path">The path of the working folder to list directories from.</param>
		/// <param name="recursive">Whether to recurse into sub-folders.</param>
		/// <param name="includeFiles">Whether to include files in the result list.</param>
		/// <returns>A list of folders in the given working folder directory.</returns>
		IList<string> GetFolders(string path, bool recursive, bool includeFiles);

		/// <summary>
		/// Returns a list of files in the given working folder directory filtering out any folders and with an optional
		/// recursion into sub-folders.
		/// </summary>
		/// <param name="path">The path of the working folder to list files from.</param>
		/// <param name="recursive">Whether to recurse into sub-folders.</param>
		/// <returns>A list of files in the given working folder directory.</returns>
		IList<string> GetFiles(string path, bool recursive);

		/// <summary>
		/// Add the specified files to source control.
		/// </summary>
		/// <param name="fileNames">The file list to add to source control.</param>
		/// <param name="comment">The check in comments.</param>
		/// <param name="recheckOut">Whether to immediately check out files to the client after adding them.</param>
		void Add(ICollection<string> fileNames, string comment, bool recheckOut);

		/// <summary>
		/// Removes the specified list of files from source control.
		/// </summary>
		/// <param name="fileNames">The file list to remove.</param>
		/// <param name="comment">The check in comments.</param>
		void Remove(ICollection<string> fileNames, string comment);

		/// <summary>
		/// Checkes in the local files for the given list of file paths.
		/// </summary>
		/// <param name="fileNames">Files to check in.</param>
		/// <param name="comment">Check in comment to use.</param>
		void CheckIn(ICollection<string> fileNames, string comment);

		/// <summary>
		/// Checkes out locally the given file path.
		/// </summary>
		/// <param name="fileName">The file path to checkout locally.</param>
		void CheckOut(string fileName);

		/// <summary>
		/// Undos a checkout for the given collection of file paths.
		/// </summary>
		/// <param name="fileNames">The file paths to undo checkout on.</param>
		void UncheckOut(ICollection<string> fileNames);

		/// <summary>
		/// Returns the file status for a collection of file paths.
		/// </summary>
		/// <param name="fileNames">THe file paths to return the status of.</param>
		/// <returns>The file status for the given collection of paths.</returns>
		Dictionary<string, SourceControlStatus> GetFileStatus(ICollection<string> fileNames);

		/// <summary>
		/// Returns a list of source control events.
		/// </summary>
		/// <returns>A list of source control events.</returns>
		IList<SourceControlEvent> GetEvents();

		/// <summary>
		/// Displays a history dialog for the given file path.
		/// </summary>
		/// <param name="fileName">The file path to show the history of.</param>
		void ShowHistory(string fileName);

		/// <summary>
		/// Gets the latest version of the files from a source control folder into a local directory.
		/// * Note: If the directory doesn't exist, it will be created, but if the get fails its existence cannot be guaranteed.
		/// </summary>
		/// <param name="directory">The source control directory to retrieve files from.</param>
		void GetLatestVersion(string directory);

		/// <summary>
		/// Returns true if the source control provider file is different to the local file.
		/// </summary>
		/// <param name="fileName">The source control provided file name.</param>
		bool IsDifferent(string fileName);

		/// <summary>
		/// Shows a diff of the two specified files.
		/// </summary>
		/// <param name="fileName">File to diff.</param>
		void ShowDiff(string fileName);

		/// <summary>
		/// Refreshes the session changelist.
		/// </summary>
		void Refresh();

		/// <summary>
		/// Displays the advanced options dialog.
		/// </summary>
		void AdvancedOptions();
	}
}
