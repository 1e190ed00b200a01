// Stand-in for the vendor's shared SQL library (ZalriLio.Shared.SQL), which is not part of this
// project: only the types that the command-line library names.
namespace ZalriLio.Shared.SQL.BackupReaderInterfaces
{
	/// <summary>
	/// One backup set inside a backup file.
	/// </summary>
	public interface IBackupSet
	{
		string Name { get; }

		bool CanHandle { get; }
	}
}

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
	/// <summary>
	/// The SQL a synchronization runs; the scripts-folder stand-in engine produces none.
	/// </summary>
	public class ExecutionBlock
	{
	}
}
