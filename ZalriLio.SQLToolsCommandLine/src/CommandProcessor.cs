using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Win32;

using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLCompare.Engine.ReadFromFolder;
using ZalriLio.SQLCompare.Engine.ReadFromBackup;

using System.Data.SqlClient;
using System.Security;
using ZalriLio.SQLToolsCommandLine.Licencing;
using System.Windows.Forms;

using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Shared.Utils.ProgressTasks;

namespace ZalriLio.SQLToolsCommandLine
{
	/// <summary>
	/// Provides useful functionality for both compare and sync tasks.
	/// </summary>
	public abstract class CommandProcessor : IDisposable
	{
		#region Data Source number enum

		/// <summary>
		/// Used to map DB1 as 1 and DB2 as 2
		/// </summary>
		protected enum DataSourceNumber
		{
			DataSource1 = 1,
			DataSource2 = 2
		}

		#endregion

		protected const string REGISTRY_ROOT = @"Software\ZalriLio\";
		protected const string REGISTRY_UI_SUBKEY = @"UI\";
		private readonly ZalriLio.Shared.Utils.CommandLine.Parameters _parameters;
		private Exception _exceptionFromAnotherThread;
		
		private IController _controller;
		private Project _project;
		private bool _forPackager;


		#region Abstract methods and properties

		/// <summary>
		/// Gets the product name, for appending to registry paths.
		/// </summary>
		protected abstract string ProductName { get; }


		/// <summary>
		/// Gets the licence dialog for the implementation to check licencing,
		/// should return null if no licence is necessary
		/// </summary>
		/// <returns>A dialog to use to check licencing</returns>
		protected abstract LicenceDialog GetLicenceDialog();

		/// <summary>
		/// Gets the controller for the new project instance
		/// </summary>
		/// <param name="project">The project to provide the controller with</param>
		/// <returns>The controller configured for the current operation</returns>
		protected abstract IController GetController(Project project);

		/// <summary>
		/// Gets the DataSource Creator to allow projects to be created
		/// </summary>
		/// <returns></returns>
		protected abstract DataSourceCreator GetDataSourceCreator();

		/// <summary>
		/// Loads the project for use
		/// </summary>
		protected abstract void LoadProject();

		/// <summary>
		/// Configures the controller of the derived class before the comparison takes place
		/// </summary>
		protected abstract void SetupControllerComparisonTasks();

		/// <summary>
		/// Sets up the controller with the sync tasks - returns true if it succeeds, false if it fails
		/// </summary>
		/// <returns></returns>
		protected abstract bool SetupControllerSynchronizationTasks();

		/// <summary>
		/// What to do when all the tasks have ran successfully
		/// </summary>
		protected abstract void TasksSuccess();
		#endregion

		#region Constructor

		/// <summary>
		/// Sets up CommandProcessor for derived classes.
		/// </summary>
		/// <param name="parameters">The parameters to use during execution</param>
		protected CommandProcessor(ZalriLio.Shared.Utils.CommandLine.Parameters parameters)
		{
			_parameters = parameters;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Exposes the controller - CommandLineController differs from DefaultController
		/// </summary>
		protected IController Controller
		{
			get { return _controller; }
			set { _controller = value; }
		}

		/// <summary>
		/// Exposes the project file being worked on
		/// </summary>
		protected Project Project
		{
			get { return _project; }
			set { _project = value; }
		}

		/// <summary>
		/// Exposes the command line parameters for use by derived classes
		/// </summary>
		protected ZalriLio.Shared.Utils.CommandLine.Parameters Parameters
		{
			get { return _parameters; }
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Returns servername.databasename for a standard JO database
		/// </summary>
		/// <param name="db">The database to get the identifier for.</param>
		/// <returns>The identifier</returns>
		public static string GetDatabaseIdentifier(Database db)
		{
			// Script folders have no server, so only their database name is returned.
			if (db == null || db.ConnectionProperties == null)
				return string.Empty;
			else if (db.DatabaseSource != DatabaseSource.SCRIPTSFOLDER)
				return string.Format("{0}.{1}", 
					db.ConnectionProperties.ServerName, 
					db.ConnectionProperties.DatabaseName);
			else
				return db.ConnectionProperties.DatabaseName;
		}

		/// <summary>
		/// Returns servername.databasename for a standard JO database
		/// </summary>
		/// <param name="db">The DataSource to get the identifier for.</param>
		/// <returns>The identifier</returns>
		public static string GetDatabaseIdentifier(DataSource db)
		{
			return (db == null)
			    ? ""
			    : (db.ServerName + "." + db.DatabaseName);
		}
		
		/// <summary>
		/// Checks the messages from the parser, and makes the appropriate fatal execution exception if applicable.
		/// </summary>
		/// <param name="parameters">The command-line parameters.</param>
		/// <param name="folderPath">The folder path that the messages are related to.</param>
		/// <param name="messages">The messages to check.</param>
		public static void CheckParserMessages(ZalriLio.Shared.Utils.CommandLine.Parameters parameters, string folderPath, ICollection<ParserMessage> messages)
		{
			// Passing /ignoreParserErrors skips every report and throw, even when messages exist.
			// An empty collection passes as well.
			if (messages.Count != 0 && parameters["ignoreParserErrors"] == null)
			{
				// This flag is set inside the loop, so it is true whenever at least one message
				// was logged. The throw then follows every logged message.
				bool anyLogged = false;
				foreach (ParserMessage message in messages)
				{
					anyLogged = true;

					string baseError;
					switch (message.Type)
					{
						case ParserMessageType.InvalidSyntax:
							baseError = Strings.ERR_PARSERINVALIDSYNTAX;
							break;
						case ParserMessageType.IgnoredCompleteStatement:
							baseError = Strings.ERR_PARSERIGNOREDSTATEMENT;
							break;
						case ParserMessageType.StateMentInIfdefAletered:
							baseError = Strings.ERR_PARSERIFSTATEMENTTRUE;
							break;
						case ParserMessageType.ReferenceNotFound:
							baseError = Strings.ERR_PARSERREFERENCENOTFOUND;
							break;
						default:
							baseError = Strings.ERR_PARSERGENERIC;
							break;
					}
					// Every message is logged before the single throw, so the user sees all parser
					// problems at once.
					Logger.FatalError(string.Format(baseError, message.File.FullName, message.LineNumber));
				}

				if (anyLogged)
				{
					// The exit code is set before throwing because Run only logs
					// FatalExecutionException and does not change the code.
					ExitCode.Value = ExitCodes.ParseFailure;
					throw new FatalExecutionException(string.Format(Strings.ERR_PARSERERRORS, folderPath));
				}
			}
		}

		#endregion

		/// <summary>
		/// Saves the state of the comparison to the project before the project is output.
		/// </summary>
		protected virtual void SaveStateToProject()
		{}

		/// <summary>
		/// Runs the processor.
		/// </summary>
		public void Run()
		{
			try
			{
				// Packager mode skips both the licence check and the command-line dependency
				// checks.
				if (!ForPackager)
				{
					using (LicenceDialog ld = GetLicenceDialog())
					{
						ld.CheckLicencing();
						if (!String.IsNullOrEmpty(ld.AppSerialNumber))
							Logger.Log(String.Format("Serial Number: {0}\n", ld.AppSerialNumber));
						else
							Logger.Log("Unlicensed Trial\n");
						// The serial number or trial notice is logged before this check, so it
						// appears even when the run stops unlicensed.
						if (ld.DialogResult != DialogResult.OK)
						{
							ExitCode.Value = ExitCodes.Unlicensed;
							return;
						}
					}

					// Check command line dependencies
					CheckAdvancedCmdLineDeps();
				}

				ProcessCommands();
			}
			catch (FatalExecutionException ex)
			{
				Logger.FatalError(ex.Message, ex);
			}
			catch (ExecutionException ex)
			{
				// The inner exception is logged when present, since it holds the underlying cause.
				Logger.Error(ex.Message, ex.InnerException ?? ex);
			}
			catch (CommandLineException ex)
			{
				Logger.FatalError(ex.Message, ex);
			}
			catch (ZalriLio.SQLToolsCommandLine.Licencing.LicencingException ex)
			{

				ExitCode.Value = ExitCodes.Unlicensed;
				Logger.Error(ex.Message, ex);
			}
			catch (MappingException ex)
			{
				Logger.Error(ex.Message, ex);
			}
			catch (InvalidSnapshotFileException ex)
			{
				ExitCode.Value = ExitCodes.InvalidValue;
				Logger.Error(ex.Message, ex);
			}
			catch (Exception ex)
			{
				// Backup reader errors are matched by name and logged. Every other unexpected
				// exception propagates to the caller.
				if (ex.Source == "ZalriLio.BackupReader" && ex.GetType().FullName == "ZalriLio.BackupReader.BackupReaderException")
					Logger.Error(ex.Message, ex);
				else
					throw;
			}
		}

		internal bool ForPackager
		{
			get { return _forPackager; }
			set { _forPackager = value; }
		}

		/// <summary>
		/// Gets the Database2 Arguments
		/// </summary>
		/// <returns>Allows safe configuration of the advanced cmd line dependancies</returns>
		protected virtual Set<string> GetDatabase2Arguments()
		{
			Set<string> Database2Arguments = new Set<string>();

			Database2Arguments.Add("project");
			Database2Arguments.Add("database2");
			Database2Arguments.Add("backup2");
			Database2Arguments.Add("scripts2");
			Database2Arguments.Add("makescripts");

			return Database2Arguments;
		}

		/// <summary>
		/// Performs basic command line dependancy checking
		/// </summary>
		protected virtual void CheckAdvancedCmdLineDeps()
		{
			Set<string> Database2Arguments = GetDatabase2Arguments();

			// At least one of these arguments must be given. Otherwise all of them are listed in
			// the error.
			if (!Database2Arguments.Exists(IsParameterSpecified))
			{
				StringBuilder args = new StringBuilder();
				foreach (String arg in Database2Arguments)
				{
					args.AppendFormat("/{0}, ", arg);
				}
				// This removes the trailing ", " left by the loop. The set is never empty here, so
				// the length stays non-negative.
				args.Length -= 2;
				ExitCode.Value = ExitCodes.InvalidCommandLine;
				throw new CommandLineException(string.Format(Strings.ERR_MISSINGREQUIRED, args));
			}
			CheckDataSource(DataSourceNumber.DataSource1);
			CheckDataSource(DataSourceNumber.DataSource2);
		}

		private void CheckDataSource(DataSourceNumber n)
		{
			int x = (int)n;

			// A password on its own is refused unless a username or a project can pair with it.
			// The check runs for both sources, so x is 1 or 2.
			if (Parameters["password" + x] != null && Parameters["username" + x] == null && Parameters["project"] == null)
			{
				ExitCode.Value = ExitCodes.UnsatisfiedArgumentDependency;
				throw new CommandLineException(string.Format(Strings.ERR_ORDEPENDS, "password" + x, 
					string.Format("/{0} or /{1}", "username" + x, "project")));
			}
		}

		/// <summary>
		/// The commandline interface defaults to including differences if nothing is specified. This causes
		/// problems, since it is impossible to create a project that defaults to not including differences,
		/// or that includes other specific object types. Hence we fake an "identical" include on the command
		/// line so that the user can so this "exclude differences" behaviour.
		/// </summary>
		protected virtual bool IncludeIdenticalSpecified()
		{
			// /allowIdenticalDatabases counts the same as including "identical".
			if (Parameters["allowIdenticalDatabases"] != null)
				return true;

			IList includes = (IList) Parameters["include"];
			if (includes != null)
			{
				// Each /include value is a list of options, so the check looks through every
				// option of every value.
				foreach (IList option in includes)
				{
					foreach (string opt in option)
					{
						if (string.Equals(opt, "identical", StringComparison.InvariantCultureIgnoreCase))
							return true;
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Processes all the commands specified on the command line
		/// </summary>
		protected virtual void ProcessCommands()
		{
			// /makescripts takes priority: it builds a scripts folder from source 1 and never
			// compares or loads a project.
			if (Parameters["makescripts"] != null)
				ProcessDeploymentScripts();
			else
			{
				LoadProject();
				CompareAndSync();
			}
		}


		/// <summary>
		/// Processes the specified deployment scripts
		/// </summary>
		private void ProcessDeploymentScripts()
		{
			String output = (String)Parameters["makescripts"];

			Project = new Project();
			Controller = GetController(Project);

			DataSource source = CreateDataSource(Project, DataSourceNumber.DataSource1);

		    var dataSourceCreator = GetDataSourceCreator();
		    // The controller is created first because its ScriptDBInfo is needed to write the
		    // scripts.
		    dataSourceCreator.CreateScripts(output, source, Controller.ScriptDBInfo, Project.ComparisonOptions);
		}

		/// <summary>
		/// Initializes the project for this compare and sync task.
		/// </summary>
		/// <returns>The project to use for this task.</returns>
		protected Project InitializeProject()
		{
			Project project = new Project();
			object projectPathO = Parameters["project"];
			if (projectPathO != null)
			{
				// A /project switch given without a path cannot be read as a string, so it is
				// rejected.
				string projectPath = projectPathO as string;
				if (projectPath == null)
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine, Strings.ERR_NOPROJECTFILE);

				try
				{
					Logger.Verbose(string.Format(Strings.LOG_LOADFROMPROJECT, projectPath));
					project = LoadProject(projectPath);
					
					// Sources loaded from the project still take their credentials and script
					// folders from the command line. This must run before CreateDataSource, which
					// may replace them.
					ConfigureProjectDataSource(project, project.DataSource1, DataSourceNumber.DataSource1);
					ConfigureProjectDataSource(project, project.DataSource2, DataSourceNumber.DataSource2);
					Logger.Verbose(Strings.LOG_OK);
				}
				catch (SerializationException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, ex, Strings.ERR_INVALIDPROJECT, projectPath, ex.Message);
				}
				catch (XmlException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, ex, Strings.ERR_INVALIDPROJECT, projectPath, ex.Message);
				}
				catch (UnauthorizedAccessException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.InsufficientPermission, ex, Strings.ERR_ACCESSDENIED, projectPath, ex.Message);
				}
				catch (FileNotFoundException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.ProjectLoadFailure, ex, Strings.ERR_PROJECTNOTEXIST, projectPath, ex.Message);
				}
				catch (IOException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.ProjectLoadFailure, ex, Strings.ERR_CANNOTLOADPROJECT, projectPath, ex.Message);
				}
                catch (System.ArgumentException ex)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.ProjectLoadFailure, ex, Strings.ERR_CANNOTLOADPROJECT, projectPath, ex.Message);
                }
			}

			DataSource DB1 = CreateDataSource(project, DataSourceNumber.DataSource1);
			// A source given on the command line replaces the one loaded from the project. When
			// none is given, the project's source is kept.
			if (DB1 != null)
				project.DataSource1 = DB1;

			DataSource DB2 = CreateDataSource(project, DataSourceNumber.DataSource2);
			// In packager mode a missing second source is kept but its server and database are
			// cleared. This assumes the project already holds a DataSource2.
			if (ForPackager && DB2 == null)
			{
				project.DataSource2.DatabaseName = null;
				project.DataSource2.ServerName = null;
			}
			else if (DB2 != null)
				project.DataSource2 = DB2;
			
			return project;
		}

		/// <summary>
		/// Loads the project at the specified path as a Project object
		/// </summary>
		/// <param name="path">The path to the project to load</param>
		/// <returns>The project file, or null if the project was unable to be loaded</returns>
		private Project LoadProject(string path)
		{
			// A relative path is tried against the working directory first, then against the
			// ProjectDirectory value in the registry. If neither exists, the path is passed on
			// unchanged and loading reports the failure.
			if (!Path.IsPathRooted(path))
			{
				if (!File.Exists(path))
				{
					string projectsDir = GetHKCURegistryValue(
						string.Format(@"{0}{1}\{2}", REGISTRY_ROOT, ProductName, REGISTRY_UI_SUBKEY),
						"ProjectDirectory") as string;
					if (projectsDir != null)
					{
						string searchForFile = Path.Combine(projectsDir, path);
						if (File.Exists(searchForFile))
							path = searchForFile;
					}
				}
			}
			return Project.LoadFromDisk(path);
		}

        /// <summary>
		/// Configures a project data source as formatted
		/// </summary>
		/// <param name="project">The project to be configured</param>
		/// <param name="dataSource">The data source to provide the configuration</param>
        /// <param name="sourceNumber">The data source number</param>
		protected virtual void ConfigureProjectDataSource(Project project, DataSource dataSource, DataSourceNumber sourceNumber)
		{
			LiveDatabaseSource dbSource = dataSource as LiveDatabaseSource;
			FolderDataSource folderDataSource = dataSource as FolderDataSource;
			SourceControlDataSource scDataSource = dataSource as SourceControlDataSource;

			if (dbSource != null)
				ConfigureLiveDatabaseSource(dbSource, (int)sourceNumber, true);
			else if (folderDataSource != null && Parameters["scripts" + (int)sourceNumber] == null)
				ConfigureFolderDataSource(project, folderDataSource, (int)sourceNumber);
			else if (scDataSource != null && !Directory.Exists(scDataSource.ExportFolder))
				FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine, 
					Strings.ERR_SSMSIPONLYPROJECT, project.FileName);
		}

		/// <summary>
		/// Creates a data source for a project
		/// </summary>
        /// <param name="project">The project the data source is for</param>
        /// <param name="sourceNumber">The name of the data source</param>
        /// <returns>The newly configured data source</returns>
		protected virtual DataSource CreateDataSource(Project project, DataSourceNumber sourceNumber)
		{
			int sourceNumberVal = (int)sourceNumber;

			// When several source kinds are given for the same number, a live database wins over a
			// backup, and a backup wins over a scripts folder.
			if (Parameters["database" + sourceNumberVal] != null)
			{
				LiveDatabaseSource dataSource = new LiveDatabaseSource();
				ConfigureLiveDatabaseSource(dataSource, sourceNumberVal, false);
				return dataSource;
			}
			else if (Parameters["backup" + sourceNumberVal] != null)
			{
				BackupDatabaseSource dataSource = new BackupDatabaseSource();
				ConfigureBackupDatabaseSource(dataSource, sourceNumberVal);
				return dataSource;
			}
			else
			{
				object folder = Parameters["scripts" + sourceNumberVal];
				if (folder != null)
				{
					string path = folder as string;
					// A /scriptsN switch without a folder path is rejected.
					if (path == null)
						FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine,
							Strings.ERR_NOSCRIPTS, "scripts" + sourceNumberVal);

					FolderDataSource dataSource = new FolderDataSource(path);

					ConfigureFolderDataSource(project, dataSource, sourceNumberVal);
					return dataSource;
				}
			}
			return null;
		}

		/// <summary>
		/// Configures
		/// </summary>
		/// <param name="dataSource">The data source to configure</param>
		/// <param name="dbNumber">The db to configure from (1 or 2)</param>
		/// <param name="fromProject">Is this loading from a project already?</param>
		private void ConfigureLiveDatabaseSource(LiveDatabaseSource dataSource, int dbNumber, bool fromProject)
		{
			// Values loaded from a project keep their server, database and authentication mode.
			// Only the password can still come from /passwordN.
			if (!fromProject)
			{
				dataSource.DatabaseName = (Parameters["database" + dbNumber] as string ?? string.Empty).Trim();
				dataSource.ServerName = (Parameters["server" + dbNumber] as string ?? string.Empty).Trim();

				// Only the first database must be named; an empty second name is accepted here.
				if (string.IsNullOrEmpty(dataSource.DatabaseName) && dbNumber == 1)
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine, 
						Strings.ERR_NODBNAME, "database" + dbNumber);

				string username = Parameters["username" + dbNumber] as string;
				// Without /usernameN the connection uses Windows authentication, and any
				// /passwordN is ignored.
				if (username == null)
				{
					dataSource.IntegratedSecurity = true;
				}
				else
				{
					dataSource.IntegratedSecurity = false;
					dataSource.UserName = username;
				}
			}

			if (!dataSource.IntegratedSecurity)
			{
				string password = Parameters["password" + dbNumber] as string;
				if (password != null)
					dataSource.Password = password;
			}
		}

		/// <summary>
		/// Configures a backup data source
		/// </summary>
		/// <param name="dataSource">The data source to configure</param>
		/// <param name="dbNumber">The database number</param>
		private void ConfigureBackupDatabaseSource(BackupDatabaseSource dataSource, int dbNumber)
		{
			ArrayList backupFilesObject = Parameters["backup" + dbNumber] as ArrayList;
			if (backupFilesObject == null)
				FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine,
					Strings.ERR_NOBACKUPFILES, "backup" + dbNumber);

			List<string> backupFiles = new List<string>(backupFilesObject.Count);
			foreach (string bak in backupFilesObject)
				backupFiles.Add(bak);
			
			ArrayList backupPasswordsObject = Parameters["backuppasswords" + dbNumber] as ArrayList;
			List<string> backupPasswords = null;
			if (backupPasswordsObject != null)
			{
				// Passwords pair with backup files by position, so the counts must match. For
				// example, 2 files need 2 passwords.
				if (backupPasswordsObject.Count != backupFiles.Count)
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidCommandLine, 
						Strings.ERR_INCORRECTNUMBACKUPPASSWORDS);

				backupPasswords = new List<string>(backupPasswordsObject.Count);
				foreach (string bakPass in backupPasswordsObject)
					backupPasswords.Add(bakPass);
			}

			string backupSetName = Parameters["backupset" + dbNumber] as string;

			IList<ZalriLio.Shared.SQL.BackupReaderInterfaces.IBackupSet> backupSets = null;
			using (BackupSetDatabase backupSetDB = new BackupSetDatabase()) 
			{
				try
				{
					backupSets = backupSetDB.GetBackupSets(backupFiles, backupPasswords);
				}
				catch (IOException ex)
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.ProjectLoadFailure, ex);
				}
				catch (Exception ex)
				{
					// Backup reader exceptions are matched by source and type name rather than by
					// type. Known ones become fatal errors with an exit code. Any others are
					// rethrown unchanged.
					if (ex.Source == "ZalriLio.BackupReader")
					{
						switch (ex.GetType().FullName)
						{
							case "ZalriLio.BackupReader.SqbReader.PasswordProtectedException":
								FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, ex,
									Strings.ERR_BACKUPPASSWORDNOTSUPPLIED, ex.Message);
								break;
							case "ZalriLio.BackupReader.SqbReader.SqbReaderException":
							case "ZalriLio.BackupReader.BackupReaderException":
								FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, ex,
									Strings.ERR_BACKUPERROR, ex.Message);
								break;
							default:
								break;
						}
					}

					throw;
				}
			}

			ZalriLio.Shared.SQL.BackupReaderInterfaces.IBackupSet backupSet;
			if (backupSetName == null)
			{
				// Without /backupsetN the last set returned is used.
				backupSet = backupSets[backupSets.Count-1];
			}
			else
			{
				backupSet = CollectionUtils.FindFirst(backupSets,
					delegate(ZalriLio.Shared.SQL.BackupReaderInterfaces.IBackupSet bs)
					{
						// A named set must also report CanHandle. A set with the right name that
						// cannot be handled counts as not found.
						return bs.CanHandle && bs.Name == backupSetName;
					}
				);
				if (backupSet == null)
					FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidProject, Strings.ERR_BACKUPSETNOTFOUND);
			}
			
			dataSource.Files = backupFiles;
			dataSource.Passwords = backupPasswords;
			dataSource.BackupSet = backupSet;
		}

		/// <summary>
		/// Configures a folder data source
		/// </summary>
		/// <param name="project">The project to configure the data source for</param>
		/// <param name="scripts">The folder to configure</param>
		/// <param name="num">The data source num to use</param>
		protected virtual void ConfigureFolderDataSource(Project project, FolderDataSource scripts, int num)
		{
			// The folder is read only if it has not been read yet, so the error flags checked next
			// reflect the disk.
			if ((scripts.Errors & FolderDataSource.ErrorStateFlags.NotRead) != 0)
				scripts.RefreshFromPath();

			CheckDataSourceScriptErrors(scripts);
		}


		/// <summary>
		/// Checks a data source for errors secondary to the scripts not actually existing.
		/// </summary>
		/// <param name="dataSource">The data source to check.</param>
		private static void CheckDataSourceScriptErrors(FolderDataSource dataSource)
		{
			string path = dataSource.Path;
			// Any flag in the low 32 bits of Errors is fatal. Only the first matching case below
			// is reported, and each one sets UserInputInvalid before throwing.
			if ((dataSource.Errors & (FolderDataSource.ErrorStateFlags)0xFFFFFFFF) != 0)
			{
				if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.DoesNotExist) != 0)
				{
					ExitCode.Value = ExitCodes.UserInputInvalid;
					throw new FatalExecutionException(string.Format(Strings.ERR_SCRIPTSNOTFOUND, path));
				}
				else if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.Unauthorized) != 0)
				{
					ExitCode.Value = ExitCodes.UserInputInvalid;
					throw new FatalExecutionException(string.Format(Strings.ERR_SCRIPTSNOTAUTHORIZED, path));
				}
				else if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.IOException) != 0)
				{
					ExitCode.Value = ExitCodes.UserInputInvalid;
					throw new FatalExecutionException(string.Format(Strings.ERR_SCRIPTSIOEXCEPTION, path));
				}
				else if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.NotSupported) != 0)
				{
					ExitCode.Value = ExitCodes.UserInputInvalid;
					throw new FatalExecutionException(string.Format(Strings.ERR_SCRIPTSNOTSUPPORTED, path));
				}
				else
				{
					ExitCode.Value = ExitCodes.UserInputInvalid;
					throw new FatalExecutionException(string.Format(Strings.ERR_SCRIPTSUNKNOWN, path));
				}
			}
			else if ((dataSource.Errors & unchecked((FolderDataSource.ErrorStateFlags)0xFFFFFFFF00000000)) != 0)
			{
				bool anyPrinted = false;
				if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.UnsupportedSqlVersion) != 0)
				{
					anyPrinted = true;
					Logger.Warn(string.Format(Strings.WARN_UNSUPPORTEDSQLVERSION, path));
				}
				if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.DatabaseInfoBadFormat) != 0)
				{
					anyPrinted = true;
					Logger.Warn(string.Format(Strings.WARN_DBINFOBADFORMAT, path));
				}
				if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.DatabaseInfoPartial) != 0)
				{
					anyPrinted = true;
					Logger.Warn(string.Format(Strings.WARN_DBINFOPARTIAL, path));
				}
				if ((dataSource.Errors & FolderDataSource.ErrorStateFlags.DatabaseInfoNotFound) != 0)
				{
					anyPrinted = true;
					Logger.Warn(string.Format(Strings.WARN_DBINFONOTFOUND, path));
				}

				// A high-bit flag that none of the checks above recognise still gets a generic
				// warning, so it is never dropped silently.
				if (!anyPrinted)
					Logger.Warn(string.Format(Strings.WARN_SCRIPTSUNKNOWN, path));
			}
		}

		/// <summary>
		/// Checks whether the sync parameter was specified
		/// </summary>
		protected bool Sync
		{
			get
			{
				return Parameters["synchronize"] != null;
			}
		}

		/// <summary>
		/// Retrieves the ExecutionBlock for displaying in the command console/log
		/// </summary>
		internal Shared.SQL.ExecutionBlock.ExecutionBlock ExecutionBlock
		{
			get
			{
				return Controller.DirectedExecutionBlock;
			}
		}

		/// <summary>
		/// Retrieves the Messages for displaying in the command console/log
		/// </summary>
		internal Messages Messages
		{
			get
			{
				return Controller.DirectedMessages;
			}
		}

		/// <summary>
		/// Retrieves the Warnings for displaying in the command console/log
		/// </summary>
		internal Messages Warnings
		{
			get
			{
				return Controller.DirectedWarnings;
			}
		}

		/// <summary>
		/// Runs the comparison and synchronization.
		/// </summary>
		private void CompareAndSync()
		{
			Controller = GetController(Project);
			// The controller needs the parameters before the derived class configures its tasks.
			Controller.Parameters = Parameters;

			SetupControllerComparisonTasks();

			Logger.Verbose(string.Format(Strings.LOG_DBCOMPARE,
				GetDatabaseIdentifier(Controller.Project.DataSource1),
				GetDatabaseIdentifier(Controller.Project.DataSource2)));

			ProgressExecResult results = RunPendingTasks(Strings.ERR_COMPARISON);
			// Synchronization runs only after a successful comparison with /synchronize, and only
			// if its setup succeeds. Otherwise the comparison result decides the outcome.
			if (results == ProgressExecResult.Succeeded && Sync && SetupControllerSynchronizationTasks())
				results = RunPendingTasks(Strings.ERR_SYNC);

			switch (results)
			{
				// The output project is written only on success, after TasksSuccess, so it
				// includes the final state.
				case ProgressExecResult.Succeeded:
					TasksSuccess();
					WriteOutputProject();
					break;
				case ProgressExecResult.Exception:
					ProcessThreadException();
					break;
				case ProgressExecResult.Cancelled:
					ExitCode.Value = ExitCodes.UserCancelled;
					Logger.Log(Strings.LOG_CANCELLED);
					break;
			}
		}

		/// <summary>
		/// Runs all pending tasks for the project
		/// </summary>
		/// <param name="failureMessage">The message to display on Sql failure</param>
		/// <returns>Success of failure</returns>
		public ProgressExecResult RunPendingTasks(string failureMessage)
		{
			ProgressExecResult result = ProgressExecResult.Succeeded;
			try
			{
				// Worker-thread exceptions are not thrown here. The handler stores them, and the
				// Exception result later routes them through ProcessThreadException.
				result = Controller.RunPendingTasks(WorkerThreadExceptionOccurred);
			}
			catch (SqlException ex)
			{
				// A SqlException raised on this thread always throws, so the return below is
				// reached only without one.
				FatalSqlExceptionHelper(failureMessage, ex);
			}
			return result;
		}

		/// <summary>
		/// Configures the project for output, as a serialisation
		/// </summary>
		private void WriteOutputProject()
		{
			// Check for the outputproject commandline parameter
			object outputProjectO = Parameters["outputproject"];
			if (outputProjectO != null)
			{
				string outputProjectFile = outputProjectO as string;
				if (outputProjectFile == null)
				{
					ExitCode.Value = ExitCodes.ProjectWriteFailure;
					throw new FatalExecutionException(Strings.ERR_NOOUTPUTPROJECT);
				}

				string extension = string.Empty;
				if (Path.HasExtension(outputProjectFile))
					extension = Path.GetExtension(outputProjectFile).ToLower();
				// Only .scp and .sdc are accepted, compared in lower case. A name with no
				// extension is rejected.
				if (extension != ".scp" && extension != ".sdc")
				{
					ExitCode.Value = ExitCodes.ProjectWriteFailure;
					throw new FatalExecutionException(string.Format(
						Strings.ERR_OUTPUTPROJECTINVALIDEXTN, outputProjectFile));
				}

				// An existing file is overwritten only with /force.
				if (File.Exists(outputProjectFile) && Parameters["force"] == null)
				{
					ExitCode.Value = ExitCodes.ProjectWriteFailure;
					throw new FatalExecutionException(string.Format(
						Strings.ERR_OUTPUTPROJECTEXISTS, outputProjectFile));
				}

				try
				{
					Logger.Verbose(string.Format(Strings.LOG_WRITEPROJECT, outputProjectFile));

					// Derived classes copy comparison state into the project here, just before it
					// is saved.
					SaveStateToProject();
					Controller.Project.SaveToDisk(outputProjectFile);

					Logger.Verbose(Strings.LOG_OK);
				}
				catch(UnauthorizedAccessException ex)
				{
					ExitCode.Value = ExitCodes.InsufficientPermission;
					throw new FatalExecutionException(string.Format(Strings.ERR_ACCESSDENIED, outputProjectFile, ex.Message), ex);
				}
				catch (IOException ex)
				{
					ExitCode.Value = ExitCodes.ProjectWriteFailure;
					throw new FatalExecutionException(string.Format(Strings.ERR_WRITINGOUTPUTPROJECT, outputProjectFile, ex.Message), ex);
				}
			}
		}

		

#region HKCU registry access

		/// <summary>
		/// Wraps static Registry.GetValue() so that an invalid name doesn't error out
		/// </summary>
		/// <param name="subKeyName">SubKey name</param>
		/// <param name="valueName">Specific Value Name</param>
		/// <returns>The value of the key</returns>
		protected static object GetHKCURegistryValue(string subKeyName, string valueName)
		{
			// The key is closed in finally on every path. Security, access and IO errors are
			// treated as an absent value, so a missing setting never stops the run.
			RegistryKey key = null;
			try{
				key = Registry.CurrentUser.OpenSubKey(subKeyName);
				if (key == null)
					return null;
				return key.GetValue(valueName);
			}catch (SecurityException) {
				return null;
			}catch (UnauthorizedAccessException) {
				return null;
			}catch (IOException) {
				return null;
			}finally {
				if (key != null)
					key.Close();
			}
		}
		#endregion
		/// <summary>
		/// Handles the exception thrown on a child thread.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void WorkerThreadExceptionOccurred(object sender, WorkerThreadExceptionEventArgs e)
		{
			_exceptionFromAnotherThread = e.WorkerException;
		}

		/// <summary>
		/// Processes the exception thrown on a child thread.
		/// </summary>
		public void ProcessThreadException()
		{
			ProcessThreadException(_exceptionFromAnotherThread);
		}

		/// <summary>
		/// Processes the passed exception as if it was the one thrown on the child thread.
		/// </summary>
		/// <param name="ex">The passed exception.</param>
		protected virtual void ProcessThreadException(Exception ex)
		{
			ArgumentException argEx = ex as ArgumentException;
			InvalidOperationException invalidOp = ex as InvalidOperationException;
			SqlException sqlEx = ex as SqlException;
			NothingToCompareException nothingToCompare = ex as NothingToCompareException;
			FatalExecutionException fee = ex as FatalExecutionException;

			// A FatalExecutionException is rethrown using its inner exception when it has one, so
			// the underlying message reaches the log.
			if (fee != null)
			{
				ex = ex.InnerException ?? ex;
				throw new FatalExecutionException(ex.Message, ex);
			}
			if (argEx != null)
				FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidInvokation, argEx, Strings.ERR_INVALIDCONNECTIONPARAMETER, argEx.Message);
			if (invalidOp != null)
				FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidInvokation, invalidOp, Strings.ERR_UNABLETOCONNECT, invalidOp.Message);
			// A set DirectedExecutionBlock means the failure is reported as a synchronization
			// error rather than a comparison error.
			if (sqlEx != null)
				FatalSqlExceptionHelper(Controller.DirectedExecutionBlock != null ? Strings.ERR_SYNC : Strings.ERR_COMPARISON, sqlEx);
			if (nothingToCompare != null)
				FatalExecutionExceptionHelper.Throw(ExitCodes.NothingToCompare, nothingToCompare);
			// Each check above throws, so this line handles any exception type not matched.
			FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidInvokation, ex);
		}

		/// <summary>
		/// Generates a Fatal Execution Exception for a SQL Excetion with a more specific message
		/// </summary>
		/// <param name="message">Standard Message to display with Server1 and Database1 names</param>
		/// <param name="sql">Contains message for this instance</param>
		public void FatalSqlExceptionHelper(string message, SqlException sql)
		{
			ExitCode.Value = ExitCodes.InvalidInvokation;
			throw new FatalExecutionException(string.Format(
					message,
					Controller.Project.DataSource1.ServerName,
					Controller.Project.DataSource1.DatabaseName,
					Controller.Project.DataSource2 == null ? "<<none>>" : Controller.Project.DataSource2.ServerName,
					Controller.Project.DataSource2 == null ? "<<none>>" : Controller.Project.DataSource2.DatabaseName,
					sql.Message), sql);

		}

		/// <summary>
		/// Dispose the state with the controller
		/// </summary>
		public void Dispose()
		{
			// The controller is disposed only if one was created; /makescripts and the compare
			// path each create it.
			if (Controller != null) {Controller.Dispose();}
		}

		/// <summary>
		/// Lambda-ish implementation to make AdvancedCmdLineDeps code more readable
		/// </summary>
		/// <param name="arg">The string to search for</param>
		/// <returns>If it was found in the list of parameters</returns>
		private bool IsParameterSpecified(string arg)
		{
			return Parameters[arg] != null;
		}
	}
}
