/*
 * Host actions that SourceControlConnection.Open obtains by casting the remote change list.
 */
namespace ZalriLio.SqlChangeset.Common
{
	public interface ISqlChangesetActions
	{
		void ShowConfigureProjectsDialogue();
		void OpenPendingChangeset(string workingFolder);
		void ChooseWorkingFolder(string workingFolder);
	}
}
