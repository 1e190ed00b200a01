/*
 * Turns a data source, whether a live database, a backup set or a scripts folder, into a
 * registered Database and writes it out as a scripts folder. CreateScripts calls RegisterDatabase
 * to pick and register a Database, then CreateScriptsFromDatabase checks or creates the target
 * folder, logs the source and calls SaveToFolder. Each expected failure along the way goes through
 * FatalExecutionExceptionHelper, which sets the process exit code for that kind of failure and
 * throws a FatalExecutionException.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLCompare.Engine.ReadFromBackup;
using ZalriLio.SQLCompare.Engine.ReadFromFolder;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// CreateScripts and RegisterDatabase are virtual and CreateScriptsFromDatabase is protected,
    /// so a subclass can override registration or reuse the folder-writing step with a database it
    /// already holds.
    /// </summary>
    public class DataSourceCreator
    {
        /// <summary>
        /// Creates scripts for the selected data source
        /// </summary>
        /// <param name="folderPath">The folder where the script should go</param>
        /// <param name="dataSource">The datasource to create from</param>
        /// <param name="dbInfo">Database folder information</param>
        public virtual void CreateScripts(string folderPath, DataSource dataSource, ScriptDatabaseInformation dbInfo, Options options)
        {
            // this is in a using statement so that the backup connection gets closed if
            // something goes wrong creating the dir
            using (Database db = RegisterDatabase(dataSource, options))
            {
                // The success message is logged only if script creation returns normally; a fatal
                // error thrown inside skips it, while the using block still disposes the database.
                CreateScriptsFromDatabase(db, dataSource, folderPath, dbInfo);
                Logger.Log(Strings.LOG_OK);
            }
        }

        protected void CreateScriptsFromDatabase(Database db, DataSource dataSource, string folderPath, ScriptDatabaseInformation dbInfo)
        {
            DirectoryInfo folder;
            try
            {
                // GetFullPath resolves a relative path against the current directory, so the
                // existence checks, the messages and SaveToFolder all see the same absolute path;
                // this call and the DirectoryInfo constructor are where the ArgumentException,
                // NotSupportedException and PathTooLongException caught below come from.
                folderPath = Path.GetFullPath(folderPath);
                folder = new DirectoryInfo(folderPath);
                if (folder.Exists)
                {
                    // GetFiles lists only files at the top level, so an existing folder holding
                    // just subfolders is accepted and written into, while one holding any file
                    // stops the run.
                    if (folder.GetFiles().Length > 0)
                    {
                        FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, Strings.ERR_SCRIPTFOLDEREXISTS,
                                                            folderPath);                                                                                         
                    }
                }
                else
                {
                    // A path naming an existing file is not an existing directory, so it lands in
                    // this branch and is reported with its own message before Create is tried.
                    if (File.Exists(folderPath))
                        FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, Strings.ERR_SCRIPTFOLDERISAFILE,
                                                            folderPath);
                    
                    // DirectoryInfo.Create also makes any missing parent folders in the path.
                    folder.Create();
                }
            }
            catch (ArgumentException ex)
            {
                // ArgumentException root unknown.  No help from designers what to catch.
                FatalExecutionExceptionHelper.Throw(ExitCodes.InputFileNotFound, ex, Strings.ERR_SCRIPTSNOTSUPPORTED, folderPath);
            }
            catch (NotSupportedException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.InputFileNotFound, ex, Strings.ERR_SCRIPTSNOTSUPPORTED, folderPath);
            }
            catch (PathTooLongException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.InputFileNotFound, ex, Strings.ERR_SCRIPTSNOTSUPPORTED, folderPath);
            }

            // Each cast gives null for other source types; they serve only to choose the log
            // message below, and a source of none of the three types logs nothing.
            var scriptsSource = dataSource as FolderDataSource;
            var backupSource = dataSource as BackupDatabaseSource;

            if (dataSource is LiveDatabaseSource)
            {
                Logger.Log(string.Format(Strings.LOG_CREATESCRIPTS, folderPath, dataSource.DatabaseName, dataSource.ServerName));
            }
            else if (backupSource != null)
            {
                Logger.Log(string.Format(Strings.LOG_CREATESCRIPTSFROMBACKUP, folderPath, backupSource.BackupSet.Name));
            }
            else if (scriptsSource != null)
            {
                Logger.Log(string.Format(Strings.LOG_CREATESCRIPTSFROMSCRIPTS, folderPath, scriptsSource.Path));
            }
            try
            {
                // DirectoryNotFoundException derives from IOException, so its handler must stay
                // before the IOException one to be reached; apart from access denial, every
                // failure here exits with NonEmptyOutputDirectory and includes the underlying
                // message.
                db.SaveToFolder(folderPath, dbInfo);
            }
            catch (UnauthorizedAccessException uae)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.PermissionError, uae, Strings.ERR_ACCESSDENIED, folderPath, uae.Message);
            }
            catch (DirectoryNotFoundException dnf)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, dnf, Strings.ERR_SCRIPTSCREATE, folderPath, dnf.Message);
            }
            catch (IOException ioe)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, ioe, Strings.ERR_SCRIPTSCREATE, folderPath, ioe.Message);
            }
            catch (NotSupportedException ns)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, ns, Strings.ERR_SCRIPTSCREATE, folderPath, ns.Message);
            }
            catch (ArgumentException ae)
            {
                // ArgumentException root unknown.  No help from designers what to catch.
                FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, ae, Strings.ERR_SCRIPTSCREATE, folderPath, ae.Message);
            }
        }

        /// <summary>
        /// Picks the Database type from the source's runtime type: live and scripts-folder sources
        /// get a plain Database, a backup source gets a BackupSetDatabase. Live and backup sources
        /// register with connection properties, a folder with its path and DatabaseInformation.
        /// Returns null when the source is none of the three types.
        /// </summary>
        protected virtual Database RegisterDatabase(DataSource dataSource, Options options)
        {
            Database db = null;
            var liveDB = dataSource as LiveDatabaseSource;
            var scriptsDB = dataSource as FolderDataSource;
            var backup = dataSource as BackupDatabaseSource;

            if (liveDB != null)
            {
                db = new Database();
                Logger.Verbose(string.Format(Strings.LOG_DBCONNECT, liveDB.DatabaseName, liveDB.ServerName));
                try
                {
                    db.Register(liveDB.ToConnectionProperties(), options);
                }
                catch (SqlException ex)
                {
                    // SQL errors and invalid operations both exit with
                    // DatabaseConnectionNotDefined; an ArgumentException from the connection
                    // properties is reported as a bad parameter with InputFileNotFound.
                    FatalExecutionExceptionHelper.Throw(ExitCodes.DatabaseConnectionNotDefined, ex, Strings.ERR_DBCONNECT, ex.Message);
                }
                catch (InvalidOperationException ex)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.DatabaseConnectionNotDefined, ex, Strings.ERR_UNABLETOCONNECT, ex.Message);
                }
                catch (ArgumentException ex)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.InputFileNotFound, ex, Strings.ERR_INVALIDCONNECTIONPARAMETER, ex.Message);
                }
            }
            else if (backup != null)
            {
                db = new BackupSetDatabase();

                Logger.Verbose(string.Format(Strings.LOG_READBACKUP, backup.BackupSet.Name));
                try
                {
                    db.Register(backup.ToConnectionProperties(), options);
                }
                catch(IOException ex)
                {
                    // Any IOException reading the backup exits with NonEmptyOutputDirectory, and
                    // its own message becomes the fatal message.
                    FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, ex);
                }
                catch (Exception ex)
                {
                    // Backup reader exceptions are matched by their Source and full type name as
                    // strings; one that matches none of the cases falls through to the rethrow
                    // below.
                    if (ex.Source == "ZalriLio.BackupReader")
                    {
                        switch (ex.GetType().FullName)
                        {
                            case "ZalriLio.BackupReader.SqbReader.PasswordProtectedException":
                                FatalExecutionExceptionHelper.Throw(ExitCodes.BackupPasswordError, ex, Strings.ERR_BACKUPPASSWORDNOTSUPPLIED, ex.Message);
                                break;
                            case "ZalriLio.BackupReader.SqbReader.SqbReaderException":
                            case "ZalriLio.BackupReader.BackupReaderException":
                                // A backup that can't be read gets the code CommandProcessor gives the
                                // same errors; only a missing password gets the password code.
                                FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, ex, Strings.ERR_BACKUPERROR, ex.Message);
                                break;
                        }
                    }
                    // Reached only for exceptions not mapped above, since the helper always
                    // throws; a bare throw keeps the original stack trace.
                    throw;
                }
            }
            else if (scriptsDB != null)
            {
                db = new Database();
                Logger.Verbose(string.Format(Strings.LOG_READSCRIPTS, scriptsDB.Path));
                try
                {
                    db.Register(scriptsDB.Path, scriptsDB.DatabaseInformation, options);
                }
                catch(ArgumentException ex)
                {
                    // A bad folder path exits with CommandLineUsageError using the exception's own
                    // message, while access and other IO failures below name the folder in their
                    // messages.
                    FatalExecutionExceptionHelper.Throw(ExitCodes.CommandLineUsageError, ex);
                }
                catch (UnauthorizedAccessException sae)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.PermissionError, sae, Strings.ERR_SCRIPTSNOTAUTHORIZED, scriptsDB.Path, sae.Message);
                }
                catch (IOException sioe)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.NonEmptyOutputDirectory, sioe, Strings.ERR_SCRIPTSIOEXCEPTION, scriptsDB.Path, sioe.Message);
                }
            }
            return db;
        }
    }
}
