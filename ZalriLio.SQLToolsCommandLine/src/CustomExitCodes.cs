namespace ZalriLio.SQLToolsCommandLine
{
	/// <summary>
	/// Errors specific to the tools.
	/// </summary>
	/// <remarks>
	/// Use codes of 62 and above, as per the standards of ZalriLio.Shared.Utils.CommandLine.BaseProgram.ExitCodes
	/// </remarks>
	public enum CustomExitCodes
	{
		/// <summary>
		/// Numbers up to 61 belong to the shared base exit codes, so new tool-specific codes
		/// continue from 64.
		/// </summary>
		ParserError = 62,
		/// <summary>
		/// An exit code for a comparison that found no differences, kept apart from the success
		/// code so scripts can detect it.
		/// </summary>
		IdenticalDatabases = 63,
	}
}
