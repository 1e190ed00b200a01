/*
 * Drives the example compare tool through Program.Arguments and CompareProcessor against scripts
 * folders, zip backups, project files and an unreachable server, then checks the exit code and
 * console text. Run resets ExitCode, captures the console and turns fatal and command-line
 * exceptions into standard-error text, so each test asserts only on the Outcome. Scripts builds
 * the source folders inside a per-instance root that Dispose deletes. A source compared with
 * itself or with an equal copy ends with the tool's own IdenticalDatabases code, which is cast to
 * ExitCodes for comparison.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using CompareTool;
using Microsoft.Win32;
using Xunit;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLToolsCommandLine;

namespace ZalriLio.Tests
{
	/// <summary>
	/// Runs of the example tool. A real run stops at the licence gate, so the other tests begin
	/// behind it, where Run goes on after the licence check.
	/// </summary>
	public class CompareToolTests : IDisposable
	{
		/// <summary>
		/// The two object scripts used across tests: a table in bracketed form and a view.
		/// </summary>
		private const string Customer = "CREATE TABLE [dbo].[Customer] (Id int)";
		private const string Orders = "CREATE VIEW dbo.Orders AS SELECT 1 AS Id";
		private readonly string _root = TempFolder.Create();

		/// <summary>
		/// Process calls the dependency checks before the commands, so argument errors end the run
		/// before any source is read.
		/// </summary>
		private sealed class BehindTheGate : CompareProcessor
		{
			public BehindTheGate(Parameters parameters)
				: base(parameters)
			{
			}

			public void Process()
			{
				CheckAdvancedCmdLineDeps();
				ProcessCommands();
			}
		}

		private sealed class Outcome
		{
			public ExitCodes Code;
			public string Out;
			public string Error;
		}

		/// <summary>
		/// Exceptions other than the two caught kinds propagate and fail the test. The processor is
		/// disposed before the captured text is read.
		/// </summary>
		private static Outcome Run(params string[] args)
		{
			ExitCode.Value = ExitCodes.Success;
			using (var console = new ConsoleCapture())
			{
				try
				{
					using (var processor = new BehindTheGate(Program.Arguments(args)))
					{
						processor.Process();
					}
				}
				catch (Exception ex) when (ex is FatalExecutionException || ex is CommandLineException)
				{
					Console.Error.WriteLine(ex.Message);
				}
				return new Outcome { Code = ExitCode.Value, Out = console.Out, Error = console.Error };
			}
		}

		/// <summary>
		/// This member hides System.IO.Path, so the rest of the class names that type in full.
		/// </summary>
		private string Path(string name)
		{
			return System.IO.Path.Combine(_root, name);
		}

		/// <summary>
		/// A scripts folder with one file per script and, unless told otherwise, its information file.
		/// </summary>
		private string Scripts(string name, bool withInformation, params string[] scripts)
		{
			var folder = Path(name);
			Directory.CreateDirectory(folder);
			for (var i = 0; i < scripts.Length; i++)
			{
				// Files are named by position, so the second script becomes script1.sql, the name
				// the parser failure message later reports.
				File.WriteAllText(System.IO.Path.Combine(folder, "script" + i + ".sql"), scripts[i]);
			}
			if (withInformation)
			{
				// The information file is written only when asked for, so one test can build a
				// folder without it.
				File.WriteAllText(System.IO.Path.Combine(folder, "DatabaseInformation.xml"), "<DatabaseInformation />");
			}
			return folder;
		}

		public void Dispose()
		{
			Directory.Delete(_root, true);
		}

		[Fact]
		public void RunStopsAtTheLicenceGateWhenTheDialogIsClosed()
		{
			ExitCode.Value = ExitCodes.Success;
			using (var console = new ConsoleCapture())
			using (var timer = new Timer { Interval = 300 })
			{
				// A dialog would otherwise wait for input; every 300 ms each open form's accept
				// button is clicked. The forms are copied to a list first, since clicking can
				// close forms and change OpenForms.
				timer.Tick += (sender, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
					{
						form.AcceptButton.PerformClick();
					}
				};
				timer.Start();
				using (var processor = new CompareProcessor(Program.Arguments(new[] { "/scripts1:" + _root, "/scripts2:" + _root })))
				{
					processor.Run();
				}
				// Standard output should report the licence state as "Unlicensed Trial".
				Assert.Contains("Unlicensed Trial", console.Out);
			}
			Assert.Equal(ExitCodes.Unlicensed, ExitCode.Value);
		}

		[Fact]
		public void DependencyChecksRefuseMissingSourcesAndALonePassword()
		{
			var none = Run("/scripts1:" + _root);
			Assert.Equal(ExitCodes.InvalidCommandLine, none.Code);
			// With only one source given, the error lists every option that could supply the
			// second.
			Assert.Contains("/project, /database2, /backup2, /scripts2, /makescripts", none.Error);

			var password = Run("/database1:db", "/password1:secret", "/scripts2:" + _root);
			Assert.Equal(ExitCodes.UnsatisfiedArgumentDependency, password.Code);
			// A password needs a user name or a project to go with it.
			Assert.Contains("/password1 needs /username1 or /project", password.Error);
		}

		[Fact]
		public void MakeScriptsWritesAFolderThatReadsBackClean()
		{
			var source = Scripts("source", true, Customer, Orders);
			var made = Run("/scripts1:" + source, "/makescripts:" + Path("made"));
			Assert.Equal(ExitCodes.Success, made.Code);
			// Scripts are expected to be written into one folder per object type, one file per
			// object, named schema.name.sql.
			Assert.True(File.Exists(Path("made/Table/dbo.Customer.sql")));
			Assert.True(File.Exists(Path("made/View/dbo.Orders.sql")));

			var folder = new FolderDataSource(Path("made"));
			folder.RefreshFromPath();
			Assert.Equal(FolderDataSource.ErrorStateFlags.None, folder.Errors);
			// Comparing the source with the scripts made from it should find no differences.
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, Run("/scripts1:" + source, "/scripts2:" + Path("made")).Code);
		}

		[Fact]
		public void MakeScriptsRefusesANonEmptyFolderAndAFile()
		{
			var source = Scripts("source", true, Customer);
			var nonEmpty = Run("/scripts1:" + source, "/makescripts:" + source);
			Assert.Equal(ExitCodes.NonEmptyOutputDirectory, nonEmpty.Code);
			// The test's own source folder already holds files, so it cannot be the output.
			Assert.Contains("already holds files", nonEmpty.Error);

			var file = System.IO.Path.Combine(source, "script0.sql");
			var onto = Run("/scripts1:" + source, "/makescripts:" + file);
			Assert.Equal(ExitCodes.NonEmptyOutputDirectory, onto.Code);
			// A path to an existing file is refused with the same code but a different message.
			Assert.Contains("is a file", onto.Error);
		}

		[Fact]
		public void MakeScriptsReadsABackup()
		{
			ZipFile.CreateFromDirectory(Scripts("source", true, Customer), Path("nightly.zip"));
			var made = Run("/backup1:" + Path("nightly.zip"), "/makescripts:" + Path("made"));
			Assert.Equal(ExitCodes.Success, made.Code);
			// The backup set is expected to be named after the zip file, "nightly".
			Assert.Contains("backup set nightly", made.Out);
			Assert.True(File.Exists(Path("made/Table/dbo.Customer.sql")));
		}

		[Fact]
		public void MakeScriptsFromAnUnreachableServerFailsToConnect()
		{
			var made = Run("/server1:localhost", "/database1:Sales", "/username1:sa", "/password1:x", "/makescripts:" + Path("made"));
			// The connection to localhost with these credentials is expected to fail.
			Assert.Equal(ExitCodes.DatabaseConnectionNotDefined, made.Code);
			Assert.Contains("Could not connect to the database", made.Error);
		}

		[Fact]
		public void CompareListsEachDifferenceInTheSummary()
		{
			var one = Scripts("one", true, Customer, Orders);
			var two = Scripts("two", true, "CREATE TABLE [dbo].[Customer] (Id int, Name int)", "CREATE PROCEDURE dbo.Report AS SELECT 1");
			var result = Run("/scripts1:" + one, "/scripts2:" + two);

			Assert.Equal(ExitCodes.Success, result.Code);
			var rows = result.Out.Split('\n');
			// Each summary row starts with the object type. "<>" marks an object that differs,
			// "<<" one only in the first source, ">>" one only in the second.
			Assert.Contains(rows, r => r.StartsWith("Table") && r.Contains("[dbo].[Customer]") && r.Contains("<>"));
			Assert.Contains(rows, r => r.StartsWith("View") && r.Contains("[dbo].[Orders]") && r.Contains("<<"));
			Assert.Contains(rows, r => r.StartsWith("Procedure") && r.Contains("[dbo].[Report]") && r.Contains(">>"));
		}

		[Fact]
		public void IdenticalSourcesEndWithTheirOwnCodeUnlessIncluded()
		{
			var one = Scripts("one", true, Customer);
			// This differs from Customer only in spaces, which the comparison ignores.
			var two = Scripts("two", true, "CREATE TABLE [dbo].[Customer]   (Id int)");
			var identical = Run("/scripts1:" + one, "/scripts2:" + two);
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, identical.Code);
			// Identical objects are left out of the summary unless /include:identical asks for
			// them, when they show with "==".
			Assert.DoesNotContain("[dbo].[Customer]", identical.Out);

			var included = Run("/scripts1:" + one, "/scripts2:" + two, "/include:identical");
			Assert.Equal(ExitCodes.Success, included.Code);
			Assert.Contains(included.Out.Split('\n'), r => r.Contains("[dbo].[Customer]") && r.Contains("=="));
		}

		[Fact]
		public void AScriptWithoutACreateStatementFailsTheRunUnlessIgnored()
		{
			var one = Scripts("one", true, Customer, "SELECT 1");
			var two = Scripts("two", true, Customer);
			var failed = Run("/scripts1:" + one, "/scripts2:" + two);
			Assert.Equal(ExitCodes.ParseFailure, failed.Code);
			Assert.Contains("script1.sql (line 1)", failed.Error);

			// With /ignoreParserErrors, the file that cannot be parsed is skipped and the
			// remaining tables match.
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, Run("/scripts1:" + one, "/scripts2:" + two, "/ignoreParserErrors").Code);
		}

		[Fact]
		public void AMissingScriptsFolderIsInvalidInputAndAFolderWithoutInformationOnlyWarns()
		{
			var two = Scripts("two", false, Customer);
			var missing = Run("/scripts1:" + Path("missing"), "/scripts2:" + two);
			// A missing folder is invalid input, but a folder without DatabaseInformation.xml only
			// warns, and the comparison still runs.
			Assert.Equal(ExitCodes.UserInputInvalid, missing.Code);
			Assert.Contains("does not exist", missing.Error);

			var warned = Run("/scripts1:" + Scripts("one", true, Customer), "/scripts2:" + two);
			Assert.Contains("has no database information file", warned.Error);
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, warned.Code);
		}

		[Fact]
		public void BackupErrorsStopTheRun()
		{
			var two = Scripts("two", true, Customer);
			ZipFile.CreateFromDirectory(two, Path("nightly.zip"));
			// A missing zip is a load failure; a backup set name that is not in the file makes the
			// project invalid.
			Assert.Equal(ExitCodes.ProjectLoadFailure, Run("/backup1:" + Path("none.zip"), "/scripts2:" + two).Code);
			Assert.Equal(ExitCodes.InvalidProject, Run("/backup1:" + Path("nightly.zip"), "/backupset1:weekly", "/scripts2:" + two).Code);
			// Two passwords given for one backup are expected to be an invalid command line.
			Assert.Equal(ExitCodes.InvalidCommandLine, Run("/backup1:" + Path("nightly.zip"), "/backuppasswords1:a", "/backuppasswords1:b", "/scripts2:" + two).Code);
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, Run("/backup1:" + Path("nightly.zip"), "/backupset1:nightly", "/scripts2:" + two).Code);
		}

		[Fact]
		public void AnUnreachableServerFailsTheComparison()
		{
			var result = Run("/server1:localhost", "/database1:Sales", "/username1:sa", "/password1:x", "/scripts2:" + Scripts("two", true, Customer));
			Assert.Equal(ExitCodes.InvalidInvokation, result.Code);
			// The error names the failed source as server.database.
			Assert.Contains("The comparison of localhost.Sales with", result.Error);
		}

		[Fact]
		public void SynchronizeMakesTheSecondFolderMatchTheFirst()
		{
			var one = Scripts("one", true, Customer, Orders);
			var two = Scripts("two", true, "CREATE TABLE [dbo].[Customer] (Id int, Name int)", "CREATE PROCEDURE dbo.Report AS SELECT 1");
			Assert.Equal(ExitCodes.Success, Run("/scripts1:" + one, "/scripts2:" + two, "/synchronize").Code);
			// After synchronizing, the second folder should compare identical to the first.
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, Run("/scripts1:" + one, "/scripts2:" + two).Code);
		}

		[Fact]
		public void AnOutputProjectIsReadBackWithItsSources()
		{
			var one = Scripts("one", true, Customer, Orders);
			var two = Scripts("two", true, Customer);
			Assert.Equal(ExitCodes.Success, Run("/scripts1:" + one, "/scripts2:" + two, "/outputproject:" + Path("saved.scp")).Code);

			var loaded = Run("/project:" + Path("saved.scp"));
			Assert.Equal(ExitCodes.Success, loaded.Code);
			// The reloaded project prints its first source as "DB1 = " and the folder path, and
			// finds the same differences as the run that saved it.
			Assert.Contains("DB1 = " + one, loaded.Out);
			Assert.Contains(loaded.Out.Split('\n'), r => r.Contains("[dbo].[Orders]") && r.Contains("<<"));
		}

		[Fact]
		public void AnOutputProjectNeedsAProjectExtensionAndForceToOverwrite()
		{
			var one = Scripts("one", true, Orders);
			// A .xml extension is not accepted as a project file name.
			Assert.Equal(ExitCodes.ProjectWriteFailure, Run("/scripts1:" + one, "/scripts2:" + one, "/include:identical", "/outputproject:" + Path("saved.xml")).Code);

			File.WriteAllText(Path("saved.sdc"), "");
			// An existing project file is kept unless /force is given; with it, the file is
			// overwritten with content.
			Assert.Equal(ExitCodes.ProjectWriteFailure, Run("/scripts1:" + one, "/scripts2:" + one, "/include:identical", "/outputproject:" + Path("saved.sdc")).Code);
			Assert.Equal(ExitCodes.Success, Run("/scripts1:" + one, "/scripts2:" + one, "/include:identical", "/outputproject:" + Path("saved.sdc"), "/force").Code);
			Assert.NotEqual(0, new FileInfo(Path("saved.sdc")).Length);
		}

		[Fact]
		public void ProjectsThatCannotBeLoadedStopTheRun()
		{
			File.WriteAllText(Path("broken.scp"), "<Project>");
			File.WriteAllText(Path("other.scp"), "<Settings />");
			// Malformed XML and a document with the wrong root element are both invalid projects;
			// a file that does not exist is a load failure.
			Assert.Equal(ExitCodes.InvalidProject, Run("/project:" + Path("broken.scp")).Code);
			Assert.Equal(ExitCodes.InvalidProject, Run("/project:" + Path("other.scp")).Code);
			Assert.Equal(ExitCodes.ProjectLoadFailure, Run("/project:" + Path("none.scp")).Code);
		}

		[Fact]
		public void ARelativeProjectNameIsFoundInTheProjectDirectory()
		{
			var one = Scripts("one", true, Customer, Orders);
			Run("/scripts1:" + one, "/scripts2:" + Scripts("two", true, Customer), "/outputproject:" + Path("saved.scp"));
			const string key = @"Software\ZalriLio\Example Compare Tool\UI\";
			using (var settings = Registry.CurrentUser.CreateSubKey(key))
			{
				// A project name without a folder is looked up in the ProjectDirectory value of
				// this current-user settings key; the finally block deletes the key so no other
				// test sees it.
				settings.SetValue("ProjectDirectory", _root);
			}
			try
			{
				var loaded = Run("/project:saved.scp");
				Assert.Equal(ExitCodes.Success, loaded.Code);
				Assert.Contains("DB1 = " + one, loaded.Out);
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(key);
			}
		}

		[Fact]
		public void OptionsStartFromTheDefaultsOnlyWhenAskedAndRefuseUnknownNames()
		{
			var one = Scripts("one", true, Customer);
			// This differs from Customer only in letter case and spacing.
			var two = Scripts("two", true, "create table [dbo].[Customer]  (Id INT)");
			// Default followed by IgnoreCase ignores both differences. The test expects IgnoreCase
			// alone to leave a difference, which ends with Success.
			Assert.Equal((ExitCodes)CustomExitCodes.IdenticalDatabases, Run("/scripts1:" + one, "/scripts2:" + two, "/options:Default", "/options:IgnoreCase").Code);
			Assert.Equal(ExitCodes.Success, Run("/scripts1:" + one, "/scripts2:" + two, "/options:IgnoreCase").Code);

			var unknown = Run("/scripts1:" + one, "/scripts2:" + two, "/options:IgnoreEverything");
			Assert.Equal(ExitCodes.InvalidValue, unknown.Code);
			// An unknown option name gives InvalidValue, and the error names it.
			Assert.Contains("IgnoreEverything", unknown.Error);
		}
	}
}
