/*
 * Parses the command line against an embedded spec, then runs a CompareProcessor that plugs its
 * own controller, source registrar, differences, summary printer and options resolver into the
 * library's command processor. The comparison task reads both sources and fills _database1,
 * _database2 and _differences. The optional synchronization task and TasksSuccess both read that
 * state, so the synchronization task must be queued after the comparison task, and the queue runs
 * tasks first in, first out. The outcome is reported through ExitCode, which the resolver and
 * TasksSuccess set and Main returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLCompare.Engine.ReadFromFolder;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.SQLToolsCommandLine.Licencing;

namespace CompareTool
{
	/// <summary>
	/// A command-line tool's part: its arguments, its processor and the pieces the library leaves
	/// to the tool (controller, differences, summary printer, options).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Only errors raised while parsing are turned into InvalidCommandLine here; everything
			// after parsing is left to the processor's own run.
			Parameters parameters;
			try
			{
				parameters = Arguments(args);
			}
			catch (CommandLineException ex)
			{
				Logger.FatalError(ex.Message, ex);
				return (int)ExitCodes.InvalidCommandLine;
			}

			using (var processor = new CompareProcessor(parameters))
			{
				processor.Run();
			}
			// Run returns nothing, so the result is whatever ExitCode holds when the run ends, for
			// example IdenticalDatabases as set in TasksSuccess.
			return (int)ExitCode.Value;
		}

		/// <summary>
		/// Parses the arguments against the tool's spec merged with the common spec.
		/// </summary>
		public static Parameters Arguments(string[] args)
		{
			// The resource stream is disposed as soon as this returns, so Parameters has to read
			// the whole spec inside its constructor.
			using (var spec = typeof(Program).Assembly.GetManifestResourceStream("CompareTool.CompareToolSpec.xml"))
			{
				return new Parameters(args, new CmdLineSpecStream(spec));
			}
		}
	}

	/// <summary>
	/// Compares two sources object by object and synchronizes a scripts folder.
	/// </summary>
	public class CompareProcessor : CommandProcessor
	{
		/// <summary>
		/// The same instance is handed to the base class by GetDataSourceCreator and used by
		/// Register, so both go through one registrar.
		/// </summary>
		private readonly SourceRegistrar _registrar = new SourceRegistrar();
		/// <summary>
		/// Null until the comparison task has run; the synchronization task and TasksSuccess depend
		/// on it.
		/// </summary>
		private Database _database1;
		private Database _database2;
		private List<ObjectDifference> _differences;

		public CompareProcessor(Parameters parameters)
			: base(parameters)
		{
		}

		protected override string ProductName
		{
			get { return "Example Compare Tool"; }
		}

		private TaskController Tasks
		{
			// The cast holds because GetController creates a TaskController; a different
			// controller would make this throw InvalidCastException.
			get { return (TaskController)Controller; }
		}

		protected override LicenceDialog GetLicenceDialog()
		{
			return new LicenceDialog { Product = new Product(ProductName, ProductID.SQL_COMPARE, 1, 0, "CompareTool") };
		}

		protected override IController GetController(Project project)
		{
			return new TaskController(project);
		}

		protected override DataSourceCreator GetDataSourceCreator()
		{
			return _registrar;
		}

		protected override void LoadProject()
		{
			Project = InitializeProject();
			// The project's options are the starting point, and the /options named on the command
			// line are resolved on top of them.
			Project.ComparisonOptions = new ComparisonOptionsResolver().Resolve(Parameters, Project.ComparisonOptions);
		}

		protected override void SetupControllerComparisonTasks()
		{
			Tasks.Add(() =>
			{
				_database1 = Register(Project.DataSource1);
				_database2 = Register(Project.DataSource2);
				// The comparison goes ahead when only one source is empty, in which case every
				// object is reported as present on one side only.
				if (_database1.Objects.Count == 0 && _database2.Objects.Count == 0)
				{
					throw new NothingToCompareException("Neither source holds an object to compare.");
				}
				_differences = ObjectDifference.Compare(_database1, _database2, Project.ComparisonOptions);
			});
		}

		private Database Register(DataSource source)
		{
			Database database = null;
			try
			{
				database = _registrar.Register(source, Project.ComparisonOptions);
			}
			catch (FatalExecutionException ex) when (ex.InnerException is SqlException)
			{
				// A server that can't be reached fails the comparison, which the processor reports
				// with both sources.
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
			// Only scripts folders carry parser messages worth checking, and they are checked
			// against the folder's path.
			var folder = source as FolderDataSource;
			if (folder != null)
			{
				CheckParserMessages(Parameters, folder.Path, database.ParserMessages);
			}
			return database;
		}

		protected override bool SetupControllerSynchronizationTasks()
		{
			var folder = Project.DataSource2 as FolderDataSource;
			// With no scripts folder as the second source, nothing is queued and false is
			// returned.
			if (folder == null)
			{
				Logger.Warn("Only a scripts folder given with /scripts2 can be synchronized.");
				return false;
			}
			Tasks.Add(() =>
			{
				// Every .sql file below the folder is deleted first, so a script for an object
				// that is not in the first source does not survive the save. Files of other types
				// are left in place.
				foreach (var file in Directory.GetFiles(folder.Path, "*.sql", SearchOption.AllDirectories))
				{
					File.Delete(file);
				}
				// This writes the first source as it was read by the comparison task, which must
				// already have run.
				_database1.SaveToFolder(folder.Path, Controller.ScriptDBInfo);
			});
			return true;
		}

		protected override void TasksSuccess()
		{
			var includeIdentical = IncludeIdenticalSpecified();
			SummaryPrinter.Print(_database1, _database2, _differences, includeIdentical);
			// The identical exit code applies only when identical objects were not requested. For
			// example, with three differences that are all Identical and no request for identical
			// objects, the code becomes IdenticalDatabases.
			if (!includeIdentical && _differences.All(d => d.Identical))
			{
				ExitCode.Value = (ExitCodes)CustomExitCodes.IdenticalDatabases;
			}
		}
	}

	/// <summary>
	/// Reaches the library's source registration.
	/// </summary>
	public class SourceRegistrar : DataSourceCreator
	{
		public Database Register(DataSource source, Options options)
		{
			// Makes the registrar's RegisterDatabase callable from the processor.
			return RegisterDatabase(source, options);
		}
	}

	/// <summary>
	/// Runs queued tasks in order; the first failure goes to the handler and ends the run.
	/// </summary>
	public sealed class TaskController : IController
	{
		private readonly Queue<Action> _tasks = new Queue<Action>();

		public TaskController(Project project)
		{
			Project = project;
			ScriptDBInfo = new ScriptDatabaseInformation();
		}

		public Project Project { get; private set; }
		public ExecutionBlock DirectedExecutionBlock { get { return null; } }
		public Messages DirectedMessages { get { return null; } }
		public Messages DirectedWarnings { get { return null; } }
		public Parameters Parameters { get; set; }
		public ScriptDatabaseInformation ScriptDBInfo { get; private set; }

		public void Add(Action task)
		{
			_tasks.Enqueue(task);
		}

		/// <summary>
		/// Tasks run in the order they were added. The first exception empties the queue before the
		/// handler runs, so a failed comparison also discards any synchronization task queued after
		/// it, and the result is Exception.
		/// </summary>
		public ProgressExecResult RunPendingTasks(WorkerThreadExceptionEvent exceptionHandler)
		{
			while (_tasks.Count > 0)
			{
				try
				{
					_tasks.Dequeue()();
				}
				catch (Exception ex)
				{
					_tasks.Clear();
					exceptionHandler(this, new WorkerThreadExceptionEventArgs(ex));
					return ProgressExecResult.Exception;
				}
			}
			return ProgressExecResult.Succeeded;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// One object of either source, matched by type, owner and name.
	/// </summary>
	public sealed class ObjectDifference : IDifference
	{
		/// <summary>
		/// Compare always passes at least one non-null object, which ObjectTypeName and
		/// DifferenceName depend on.
		/// </summary>
		private ObjectDifference(IDatabaseObject obj1, IDatabaseObject obj2, bool identical)
		{
			Obj1 = obj1;
			Obj2 = obj2;
			Identical = identical;
		}

		public IDatabaseObject Obj1 { get; private set; }
		public IDatabaseObject Obj2 { get; private set; }
		public bool Identical { get; private set; }

		public string ObjectTypeName
		{
			get { return (Obj1 ?? Obj2).ObjectType; }
		}

		public string DifferenceName
		{
			get { return string.Format("[{0}].[{1}]", (Obj1 ?? Obj2).Owner, (Obj1 ?? Obj2).Name); }
		}

		public string[] DifferenceSummaryLines
		{
			get
			{
				// Identical gives "==" in both columns, only in the first source gives "<<", only
				// in the second gives ">>", and present in both but different gives "<>" in both.
				// With StatusWidth 6, an identical object prints as "==" padded to six characters
				// followed by "==".
				var marks = Identical ? new[] { "==", "==" } : Obj2 == null ? new[] { "<<", "" } : Obj1 == null ? new[] { "", ">>" } : new[] { "<>", "<>" };
				return new[] { marks[0].PadRight(SummaryPrinter.StatusWidth) + marks[1] };
			}
		}

		public static List<ObjectDifference> Compare(Database database1, Database database2, Options options)
		{
			var comparer = StringComparer.OrdinalIgnoreCase;
			// Keys are compared without regard to case, so "Table:dbo.Orders" and
			// "TABLE:DBO.orders" match. ToDictionary throws ArgumentException when two objects of
			// the second source share a key.
			var objects2 = database2.Objects.ToDictionary(Key, comparer);
			var differences = new List<ObjectDifference>();
			foreach (var obj1 in database1.Objects)
			{
				var key = Key(obj1);
				IDatabaseObject obj2;
				objects2.TryGetValue(key, out obj2);
				// Removing each matched key leaves only the objects found in the second source
				// alone. If the first source holds a key twice, the second copy finds nothing and
				// is reported as present in the first source only.
				objects2.Remove(key);
				differences.Add(new ObjectDifference(obj1, obj2, obj2 != null && SameScript(obj1.Script, obj2.Script, options)));
			}
			differences.AddRange(objects2.Values.Select(obj2 => new ObjectDifference(null, obj2, false)));
			return differences;
		}

		private static string Key(IDatabaseObject obj)
		{
			// For example, type Table, owner dbo and name Orders give "Table:dbo.Orders".
			return obj.ObjectType + ":" + obj.Owner + "." + obj.Name;
		}

		private static bool SameScript(string script1, string script2, Options options)
		{
			if ((options & Options.IgnoreWhiteSpace) != 0)
			{
				// Every run of whitespace becomes a single space and the ends are trimmed, so
				// "CREATE  TABLE\n t " compares equal to "CREATE TABLE t".
				script1 = Regex.Replace(script1, @"\s+", " ").Trim();
				script2 = Regex.Replace(script2, @"\s+", " ").Trim();
			}
			return string.Equals(script1, script2, (options & Options.IgnoreCase) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}
	}

	/// <summary>
	/// Prints the difference summary; identical objects are listed only when asked for.
	/// </summary>
	public sealed class SummaryPrinter : DiffPrinter, IColumnWidths
	{
		/// <summary>
		/// Shared with DifferenceSummaryLines, so the status marks line up with the printer's
		/// status columns.
		/// </summary>
		public const int StatusWidth = 6;

		public int ObjectType { get { return 12; } }
		public int ObjectName { get { return 40; } }
		public int RecordsCount { get { return 0; } }
		public int DB1Status { get { return StatusWidth; } }
		public int DB2Status { get { return StatusWidth; } }

		public static void Print(Database database1, Database database2, IEnumerable<ObjectDifference> differences, bool includeIdentical)
		{
			// Differences that are identical are filtered out unless includeIdentical is set.
			PrintSummary(database1, database2, differences, d => includeIdentical || !d.Identical, new SummaryPrinter());
		}
	}

	/// <summary>
	/// Resolves /options into the engine's comparison options.
	/// </summary>
	public sealed class ComparisonOptionsResolver : OptionsResolver<Options>
	{
		public Options Resolve(Parameters parameters, Options defaults)
		{
			return ResolveOptions(parameters, () => defaults, () => Options.None);
		}

		protected override void ResolveOption(string name, ref Options options)
		{
			Options option;
			// An unknown option name sets InvalidValue before throwing. Known options are ORed
			// together, so naming several options combines them.
			if (!TryParse(name, out option))
			{
				ExitCode.Value = ExitCodes.InvalidValue;
				throw new CommandLineException(string.Format("Unknown option: {0}", name));
			}
			options |= option;
		}
	}
}
