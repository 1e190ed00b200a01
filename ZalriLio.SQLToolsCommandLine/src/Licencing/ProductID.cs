using ZalriLio.SQLCompare.Engine;

namespace ZalriLio.SQLToolsCommandLine.Licencing
{
	/// <summary>
	/// DO NOT CHANGE ITS CONTENT DUE TO LICENSING!
	/// </summary>
	public enum ProductID
	{
		/// <summary>
		/// These numbers are matched by licensing, so keep the value of each member as it is and
		/// never renumber or reuse them.
		/// </summary>
		SQL_COMPARE = 2,
		SQL_DATA_COMPARE = 1,
		SQL_PACKAGER = 9
	}
}
