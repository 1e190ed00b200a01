// Stand-in for the vendor's shared utility libraries (ZalriLio.Shared.Utils and its namespaces),
// which are not part of this project: only the members that the command-line library and its
// example call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ZalriLio.Shared.Utils.CommandLine
{
	/// <summary>
	/// Process exit codes shared by the tools; 62 and above belong to the tools themselves.
	/// </summary>
	public enum ExitCodes
	{
		Success = 0,
		InvalidCommandLine = 1,
		UnsatisfiedArgumentDependency = 2,
		CommandLineUsageError = 3,
		InvalidValue = 4,
		InputFileNotFound = 5,
		UserInputInvalid = 6,
		NonEmptyOutputDirectory = 7,
		PermissionError = 8,
		InsufficientPermission = 9,
		ProjectLoadFailure = 10,
		ProjectWriteFailure = 11,
		InvalidProject = 12,
		ParseFailure = 13,
		DatabaseConnectionNotDefined = 14,
		InvalidInvokation = 15,
		NothingToCompare = 16,
		BackupPasswordError = 17,
		UserCancelled = 18,
		Unlicensed = 19,
		InvalidLicence = 20,
	}

	/// <summary>
	/// The exit code the process ends with.
	/// </summary>
	public static class ExitCode
	{
		public static ExitCodes Value { get; set; }
	}

	/// <summary>
	/// Console output: logs and verbose lines to standard output, problems to standard error.
	/// </summary>
	public static class Logger
	{
		public static void Log(string message)
		{
			Console.Out.WriteLine(message);
		}

		public static void Verbose(string message)
		{
			Console.Out.WriteLine(message);
		}

		public static void Warn(string message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void Warn(string message, Exception exception)
		{
			Warn(message);
		}

		public static void Error(string message, Exception exception)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void FatalError(string message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void FatalError(string message, Exception exception)
		{
			FatalError(message);
		}
	}

	[Serializable]
	public class CommandLineException : Exception
	{
		public CommandLineException()
		{
		}

		public CommandLineException(string message)
			: base(message)
		{
		}

		public CommandLineException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CommandLineException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	public class FatalExecutionException : Exception
	{
		public FatalExecutionException(string message)
			: base(message)
		{
		}

		public FatalExecutionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class ExecutionException : Exception
	{
	}

	/// <summary>
	/// Base of the tools' argument name classes.
	/// </summary>
	public class CommonArguments
	{
	}

	public static class ConsoleHelper
	{
		/// <summary>
		/// The console's width, or 80 when the output is redirected.
		/// </summary>
		public static int Columns
		{
			get { return Console.IsOutputRedirected ? 80 : Console.WindowWidth; }
		}
	}

	/// <summary>
	/// The arguments of a run, checked against a spec of &lt;arg name="..." kind="..."/&gt; elements.
	/// "/name:value" gives the string value, a bare "/name" a switch (true); a repeated value gives
	/// an ArrayList of its values. Kind "list" always gives an ArrayList of the values, kind "parts"
	/// an ArrayList holding, for each value, an ArrayList of its ':'-separated parts.
	/// </summary>
	public class Parameters
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public Parameters(string[] args, Stream spec)
		{
			var kinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var document = new XmlDocument();
			document.Load(spec);
			foreach (XmlElement arg in document.GetElementsByTagName("arg"))
			{
				kinds[arg.GetAttribute("name")] = arg.GetAttribute("kind");
			}

			foreach (var arg in args)
			{
				var colon = arg.IndexOf(':');
				var name = arg.StartsWith("/") ? arg.Substring(1, (colon < 0 ? arg.Length : colon) - 1) : string.Empty;
				string kind;
				if (!kinds.TryGetValue(name, out kind))
				{
					throw new CommandLineException(string.Format("Unknown argument: {0}", arg));
				}
				if (colon < 0)
				{
					_values[name] = true;
					continue;
				}

				var value = arg.Substring(colon + 1);
				object existing;
				_values.TryGetValue(name, out existing);
				if (kind == "list" || kind == "parts")
				{
					var list = existing as ArrayList ?? new ArrayList();
					list.Add(kind == "parts" ? new ArrayList(value.Split(':')) : (object)value);
					_values[name] = list;
				}
				else if (existing is string)
				{
					_values[name] = new ArrayList { existing, value };
				}
				else if (existing is ArrayList)
				{
					((ArrayList)existing).Add(value);
				}
				else
				{
					_values[name] = value;
				}
			}
		}

		/// <summary>
		/// The value of an argument, or null when it was not given.
		/// </summary>
		public object this[string name]
		{
			get
			{
				object value;
				return _values.TryGetValue(name, out value) ? value : null;
			}
		}
	}
}

namespace ZalriLio.Shared.Utils
{
	public static class StringUtils
	{
		/// <summary>
		/// Shortens text to at most maxLength characters by cutting its middle: the first
		/// leftFraction of the room is kept, then dotCount dots, then the end of the text.
		/// </summary>
		public static string LeftTruncate(string text, float leftFraction, int dotCount, int maxLength)
		{
			if (text.Length <= maxLength)
			{
				return text;
			}
			var left = (int)(maxLength * leftFraction);
			var right = Math.Max(0, maxLength - left - dotCount);
			return (text.Substring(0, left) + new string('.', dotCount) + text.Substring(text.Length - right)).Substring(0, maxLength);
		}
	}
}

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// A list that holds each item once, in the order added.
	/// </summary>
	public class Set<T> : List<T>
	{
		public new void Add(T item)
		{
			if (!Contains(item))
			{
				base.Add(item);
			}
		}
	}

	public static class CollectionUtils
	{
		public static T FindFirst<T>(IEnumerable<T> items, Predicate<T> match)
		{
			foreach (var item in items)
			{
				if (match(item))
				{
					return item;
				}
			}
			return default(T);
		}
	}
}

namespace ZalriLio.Shared.Utils.IO.Serialization
{
	/// <summary>
	/// A file that is well-formed but is not the object it should hold.
	/// </summary>
	public class SerializationException : Exception
	{
		public SerializationException(string message)
			: base(message)
		{
		}
	}
}

namespace ZalriLio.Shared.Utils.ProgressTasks
{
	public enum ProgressExecResult
	{
		Succeeded,
		Exception,
		Cancelled,
	}

	public delegate void WorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs e);

	public class WorkerThreadExceptionEventArgs : EventArgs
	{
		public WorkerThreadExceptionEventArgs(Exception workerException)
		{
			WorkerException = workerException;
		}

		public Exception WorkerException { get; private set; }
	}
}
