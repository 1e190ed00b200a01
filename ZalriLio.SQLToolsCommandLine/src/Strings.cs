/*
 * Gives the command-line tools typed access to their localized text. Each static property looks up
 * one string by a fixed key through a single resource manager, built on first use from resources
 * embedded in this assembly. A shared culture, null unless set, decides which translation is read;
 * with null the manager uses the current UI culture. Keys fall into column headings, errors, log
 * lines and warnings.
 */
namespace ZalriLio.SQLToolsCommandLine
{
	/// <summary>
	/// The debugger attribute makes the debugger step over these members by default. The
	/// generated-code attribute marks the class as produced by the strongly typed resource builder,
	/// so hand edits are lost if the class is produced again from its resource file.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	public class Strings
	{
		
		/// <summary>
		/// Cached manager shared by every property; stays null until the first read of
		/// ResourceManager creates it.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		
		/// <summary>
		/// Culture passed to every lookup; null means the manager uses the calling thread's current
		/// UI culture at the time of each call.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		/// <summary>
		/// The constructor is internal and empty, since every member is static; the suppression
		/// keeps code analysis from reporting it as never called.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}
		
		/// <summary>
		/// Advanced editor visibility hides this and Culture from default code-completion lists
		/// while leaving them public.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The null test and assignment aren't locked, so two threads making the first call
				// at once can each build a manager; both read the same embedded resources, and
				// later calls reuse whichever was stored last.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must match the embedded resource's name. Culture-specific sets
					// are read from satellite assemblies, falling back to the neutral set in this
					// assembly, so with Culture set to fr-CA the lookup tries fr-CA, then fr, then
					// the neutral set.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLToolsCommandLine.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// The field is static, so setting this changes the language of all later lookups
			// across the process; strings already read keep their text.
			set
			{
				resourceCulture = value;
			}
		}
		
		/// <summary>
		/// Each property passes its own name as the key and reads the resource again on every
		/// access. If the key is absent from every culture set, GetString returns null rather than
		/// throwing, so a renamed key shows up as null text.
		/// </summary>
		public static string COL_NAME {
			get {
				return ResourceManager.GetString("COL_NAME", resourceCulture);
			}
		}
		
		public static string COL_OBJECTTYPE {
			get {
				return ResourceManager.GetString("COL_OBJECTTYPE", resourceCulture);
			}
		}
		
		public static string COL_RECORDS {
			get {
				return ResourceManager.GetString("COL_RECORDS", resourceCulture);
			}
		}
		
		/// <summary>
		/// ERR_ entries follow the column headings, and the whole list is kept in ordinal order of
		/// key, so a new entry goes at its key's sort position.
		/// </summary>
		public static string ERR_ACCESSDENIED {
			get {
				return ResourceManager.GetString("ERR_ACCESSDENIED", resourceCulture);
			}
		}
		
		public static string ERR_BACKUPERROR {
			get {
				return ResourceManager.GetString("ERR_BACKUPERROR", resourceCulture);
			}
		}
		
		public static string ERR_BACKUPPASSWORDNOTSUPPLIED {
			get {
				return ResourceManager.GetString("ERR_BACKUPPASSWORDNOTSUPPLIED", resourceCulture);
			}
		}
		
		public static string ERR_BACKUPSETNOTFOUND {
			get {
				return ResourceManager.GetString("ERR_BACKUPSETNOTFOUND", resourceCulture);
			}
		}
		
		public static string ERR_CANNOTLOADPROJECT {
			get {
				return ResourceManager.GetString("ERR_CANNOTLOADPROJECT", resourceCulture);
			}
		}
		
		public static string ERR_COMPARISON {
			get {
				return ResourceManager.GetString("ERR_COMPARISON", resourceCulture);
			}
		}
		
		public static string ERR_DBCONNECT {
			get {
				return ResourceManager.GetString("ERR_DBCONNECT", resourceCulture);
			}
		}
		
		public static string ERR_INCORRECTNUMBACKUPPASSWORDS {
			get {
				return ResourceManager.GetString("ERR_INCORRECTNUMBACKUPPASSWORDS", resourceCulture);
			}
		}
		
		public static string ERR_INVALIDCONNECTIONPARAMETER {
			get {
				return ResourceManager.GetString("ERR_INVALIDCONNECTIONPARAMETER", resourceCulture);
			}
		}
		
		public static string ERR_INVALIDPROJECT {
			get {
				return ResourceManager.GetString("ERR_INVALIDPROJECT", resourceCulture);
			}
		}
		
		public static string ERR_MISSINGREQUIRED {
			get {
				return ResourceManager.GetString("ERR_MISSINGREQUIRED", resourceCulture);
			}
		}
		
		public static string ERR_NOBACKUPFILES {
			get {
				return ResourceManager.GetString("ERR_NOBACKUPFILES", resourceCulture);
			}
		}
		
		public static string ERR_NODBNAME {
			get {
				return ResourceManager.GetString("ERR_NODBNAME", resourceCulture);
			}
		}
		
		public static string ERR_NOOUTPUTPROJECT {
			get {
				return ResourceManager.GetString("ERR_NOOUTPUTPROJECT", resourceCulture);
			}
		}
		
		public static string ERR_NOPROJECTFILE {
			get {
				return ResourceManager.GetString("ERR_NOPROJECTFILE", resourceCulture);
			}
		}
		
		public static string ERR_NOSCRIPTS {
			get {
				return ResourceManager.GetString("ERR_NOSCRIPTS", resourceCulture);
			}
		}
		
		public static string ERR_ORDEPENDS {
			get {
				return ResourceManager.GetString("ERR_ORDEPENDS", resourceCulture);
			}
		}
		
		public static string ERR_OUTPUTPROJECTEXISTS {
			get {
				return ResourceManager.GetString("ERR_OUTPUTPROJECTEXISTS", resourceCulture);
			}
		}
		
		public static string ERR_OUTPUTPROJECTINVALIDEXTN {
			get {
				return ResourceManager.GetString("ERR_OUTPUTPROJECTINVALIDEXTN", resourceCulture);
			}
		}
		
		/// <summary>
		/// The five ERR_PARSER keys sit together by prefix; WARN_PARSERERROR further down is a
		/// separate entry, so changing one text leaves the other as it was.
		/// </summary>
		public static string ERR_PARSERERRORS {
			get {
				return ResourceManager.GetString("ERR_PARSERERRORS", resourceCulture);
			}
		}
		
		public static string ERR_PARSERGENERIC {
			get {
				return ResourceManager.GetString("ERR_PARSERGENERIC", resourceCulture);
			}
		}
		
		public static string ERR_PARSERIFSTATEMENTTRUE {
			get {
				return ResourceManager.GetString("ERR_PARSERIFSTATEMENTTRUE", resourceCulture);
			}
		}
		
		public static string ERR_PARSERIGNOREDSTATEMENT {
			get {
				return ResourceManager.GetString("ERR_PARSERIGNOREDSTATEMENT", resourceCulture);
			}
		}
		
		public static string ERR_PARSERINVALIDSYNTAX {
			get {
				return ResourceManager.GetString("ERR_PARSERINVALIDSYNTAX", resourceCulture);
			}
		}
		
		public static string ERR_PARSERREFERENCENOTFOUND {
			get {
				return ResourceManager.GetString("ERR_PARSERREFERENCENOTFOUND", resourceCulture);
			}
		}
		
		public static string ERR_PROJECTNOTEXIST {
			get {
				return ResourceManager.GetString("ERR_PROJECTNOTEXIST", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTFILEEXISTS {
			get {
				return ResourceManager.GetString("ERR_SCRIPTFILEEXISTS", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTFOLDEREXISTS {
			get {
				return ResourceManager.GetString("ERR_SCRIPTFOLDEREXISTS", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTFOLDERISAFILE {
			get {
				return ResourceManager.GetString("ERR_SCRIPTFOLDERISAFILE", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSCREATE {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSCREATE", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSIOEXCEPTION {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSIOEXCEPTION", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSNOTAUTHORIZED {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSNOTAUTHORIZED", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSNOTFOUND {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSNOTFOUND", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSNOTSUPPORTED {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSNOTSUPPORTED", resourceCulture);
			}
		}
		
		public static string ERR_SCRIPTSUNKNOWN {
			get {
				return ResourceManager.GetString("ERR_SCRIPTSUNKNOWN", resourceCulture);
			}
		}
		
		public static string ERR_SSMSIPONLYPROJECT {
			get {
				return ResourceManager.GetString("ERR_SSMSIPONLYPROJECT", resourceCulture);
			}
		}
		
		public static string ERR_SYNC {
			get {
				return ResourceManager.GetString("ERR_SYNC", resourceCulture);
			}
		}
		
		public static string ERR_UNABLETOCONNECT {
			get {
				return ResourceManager.GetString("ERR_UNABLETOCONNECT", resourceCulture);
			}
		}
		
		public static string ERR_WRITINGOUTPUTPROJECT {
			get {
				return ResourceManager.GetString("ERR_WRITINGOUTPUTPROJECT", resourceCulture);
			}
		}
		
		/// <summary>
		/// LOG_ entries follow the errors; LOG_CREATESCRIPTS and its FROMBACKUP and FROMSCRIPTS
		/// variants are three independent keys, not one string with a suffix appended.
		/// </summary>
		public static string LOG_CANCELLED {
			get {
				return ResourceManager.GetString("LOG_CANCELLED", resourceCulture);
			}
		}
		
		public static string LOG_CREATESCRIPTS {
			get {
				return ResourceManager.GetString("LOG_CREATESCRIPTS", resourceCulture);
			}
		}
		
		public static string LOG_CREATESCRIPTSFROMBACKUP {
			get {
				return ResourceManager.GetString("LOG_CREATESCRIPTSFROMBACKUP", resourceCulture);
			}
		}
		
		public static string LOG_CREATESCRIPTSFROMSCRIPTS {
			get {
				return ResourceManager.GetString("LOG_CREATESCRIPTSFROMSCRIPTS", resourceCulture);
			}
		}
		
		public static string LOG_DBCOMPARE {
			get {
				return ResourceManager.GetString("LOG_DBCOMPARE", resourceCulture);
			}
		}
		
		public static string LOG_DBCONNECT {
			get {
				return ResourceManager.GetString("LOG_DBCONNECT", resourceCulture);
			}
		}
		
		public static string LOG_LOADFROMPROJECT {
			get {
				return ResourceManager.GetString("LOG_LOADFROMPROJECT", resourceCulture);
			}
		}
		
		public static string LOG_OK {
			get {
				return ResourceManager.GetString("LOG_OK", resourceCulture);
			}
		}
		
		public static string LOG_READBACKUP {
			get {
				return ResourceManager.GetString("LOG_READBACKUP", resourceCulture);
			}
		}
		
		public static string LOG_READSCRIPTS {
			get {
				return ResourceManager.GetString("LOG_READSCRIPTS", resourceCulture);
			}
		}
		
		public static string LOG_SUMMARY {
			get {
				return ResourceManager.GetString("LOG_SUMMARY", resourceCulture);
			}
		}
		
		public static string LOG_SYNC {
			get {
				return ResourceManager.GetString("LOG_SYNC", resourceCulture);
			}
		}
		
		public static string LOG_WRITEPROJECT {
			get {
				return ResourceManager.GetString("LOG_WRITEPROJECT", resourceCulture);
			}
		}
		
		/// <summary>
		/// WARN_ entries close the list. A key missing from the set for the chosen culture still
		/// yields text from a parent or neutral set, and null only when no set in that chain has
		/// it.
		/// </summary>
		public static string WARN_DBINFOBADFORMAT {
			get {
				return ResourceManager.GetString("WARN_DBINFOBADFORMAT", resourceCulture);
			}
		}
		
		public static string WARN_DBINFONOTFOUND {
			get {
				return ResourceManager.GetString("WARN_DBINFONOTFOUND", resourceCulture);
			}
		}
		
		public static string WARN_DBINFOPARTIAL {
			get {
				return ResourceManager.GetString("WARN_DBINFOPARTIAL", resourceCulture);
			}
		}
		
		public static string WARN_PARSERERROR {
			get {
				return ResourceManager.GetString("WARN_PARSERERROR", resourceCulture);
			}
		}
		
		public static string WARN_SCRIPTSUNKNOWN {
			get {
				return ResourceManager.GetString("WARN_SCRIPTSUNKNOWN", resourceCulture);
			}
		}
		
		public static string WARN_UNSUPPORTEDSQLVERSION {
			get {
				return ResourceManager.GetString("WARN_UNSUPPORTEDSQLVERSION", resourceCulture);
			}
		}
	}
}
