/*
 * Defines the argument names the SQL tools accept on the command line, on top of those inherited
 * from CommonArguments. All members are string constants, reachable without an instance.
 */
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    public class SQLToolsArguments : CommonArguments
    {
        #region Arguments

        /// <summary>
        /// Each source setting comes in a plain form and numbered 1 and 2 forms, giving three names
        /// each for server, database, username, password, backup, backup set, backup passwords and
        /// scripts.
        /// </summary>
        public const string SERVER = "server";
        public const string SERVER1 = "server1";
        public const string SERVER2 = "server2";

        public const string DATABASE = "database";
        public const string DATABASE1 = "database1";
        public const string DATABASE2 = "database2";

        public const string USERNAME = "username";
        public const string USERNAME1 = "username1";
        public const string USERNAME2 = "username2";

        public const string PASSWORD = "password";
        public const string PASSWORD1 = "password1";
        public const string PASSWORD2 = "password2";

        public const string BACKUP = "backup";
        public const string BACKUP1 = "backup1";
        public const string BACKUP2 = "backup2";

        public const string BACKUPSET = "backupset";
        public const string BACKUPSET1 = "backupset1";
        public const string BACKUPSET2 = "backupset2";

        public const string BACKUPPASSWORDS = "backuppasswords";
        public const string BACKUPPASSWORDS1 = "backuppasswords1";
        public const string BACKUPPASSWORDS2 = "backuppasswords2";

        public const string SCRIPTS = "scripts";
        public const string SCRIPTS1 = "scripts1";
        public const string SCRIPTS2 = "scripts2";

        public const string PROJECT = "project";

        public const string MAKESCRIPTS = "makescripts";

        /// <summary>
        /// "options" is the same key that ResolveOptions reads from the parsed parameters.
        /// </summary>
        public const string OPTIONS = "options";
        public const string SYNC = "synchronize";
        public const string OUTPUTPROJECT = "outputproject";
        public const string SCRIPTFILE = "scriptfile";
        public const string SCRIPTENCODING = "syncScriptEncoding";
        public const string IGNOREPARSERERRORS = "ignoreParserErrors";
        public const string PACKAGER = "packager";

        /// <summary>
        /// Marked obsolete, so any code referring to this constant gets a compiler warning; the
        /// string itself still works as an argument name.
        /// </summary>
        [System.Obsolete]
        public const string ALLOWIDENTICALDATABASES = "allowIdenticalDatabases";
        public const string IDENTICAL     = "identical";
        public const string DIFFERENT     = "different";
        public const string MISSING  = "missing";
        public const string ADDITIONAL    = "additional";

        #endregion

        /// <summary>
        /// The protected constructor lets this type be created only through a subclass.
        /// </summary>
        protected SQLToolsArguments()
        {
        }
    }
}
