// Stand-in for the vendor's comparison engine (ZalriLio.SQLCompare.Engine), which is not part of
// this project: a plain engine that lets the command-line library run. A scripts folder holds one
// .sql file per object, whose CREATE statement gives the object's type, owner and name; a backup is
// this stand-in's own format, a .zip of a scripts folder; a live database is read through
// System.Data.SqlClient. Only the members that the library and its example call are here.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.SQLCompare.Engine.ReadFromBackup;
using ZalriLio.SQLCompare.Engine.ReadFromFolder;

namespace ZalriLio.SQLCompare.Engine
{
	/// <summary>
	/// How object scripts are compared.
	/// </summary>
	[Flags]
	public enum Options
	{
		None = 0,
		IgnoreWhiteSpace = 1,
		IgnoreCase = 2,
		Default = IgnoreWhiteSpace,
	}

	public enum DatabaseSource
	{
		LIVE,
		SCRIPTSFOLDER,
		BACKUP,
	}

	public class ConnectionProperties
	{
		public string ServerName { get; set; }
		public string DatabaseName { get; set; }
		public bool IntegratedSecurity { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public IList<string> BackupFiles { get; set; }
	}

	public interface IDatabaseObject
	{
		string ObjectType { get; }
		string Owner { get; }
		string Name { get; }
		string Script { get; }
	}

	/// <summary>
	/// A database's objects, read from a live server, a scripts folder or a backup.
	/// </summary>
	public class Database : IDisposable
	{
		private static readonly Regex CreateStatement = new Regex(
			@"\bCREATE\s+(?:OR\s+ALTER\s+)?(?<type>TABLE|VIEW|PROCEDURE|PROC|FUNCTION|TRIGGER)\s+(?:\[?(?<owner>\w+)\]?\.)?\[?(?<name>\w+)\]?",
			RegexOptions.IgnoreCase);

		private readonly List<IDatabaseObject> _objects = new List<IDatabaseObject>();
		private readonly List<ParserMessage> _parserMessages = new List<ParserMessage>();

		public ConnectionProperties ConnectionProperties { get; private set; }

		public DatabaseSource DatabaseSource { get; private set; }

		public IList<IDatabaseObject> Objects
		{
			get { return _objects; }
		}

		public ICollection<ParserMessage> ParserMessages
		{
			get { return _parserMessages; }
		}

		/// <summary>
		/// Reads the programmable objects of a live database.
		/// </summary>
		public virtual void Register(ConnectionProperties properties, Options options)
		{
			Registered(properties, DatabaseSource.LIVE);
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = properties.ServerName,
				InitialCatalog = properties.DatabaseName,
				IntegratedSecurity = properties.IntegratedSecurity,
				ConnectTimeout = 5,
			};
			if (!properties.IntegratedSecurity)
			{
				builder.UserID = properties.UserName ?? string.Empty;
				builder.Password = properties.Password ?? string.Empty;
			}
			using (var connection = new SqlConnection(builder.ConnectionString))
			{
				connection.Open();
				using (var command = new SqlCommand("SELECT definition FROM sys.sql_modules", connection))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						AddScript(reader.GetString(0), null);
					}
				}
			}
		}

		/// <summary>
		/// Reads every .sql file below a scripts folder.
		/// </summary>
		public void Register(string path, ScriptDatabaseInformation information, Options options)
		{
			Registered(new ConnectionProperties { DatabaseName = path }, DatabaseSource.SCRIPTSFOLDER);
			foreach (var file in Directory.GetFiles(path, "*.sql", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				AddScript(File.ReadAllText(file), new FileInfo(file));
			}
		}

		protected void Registered(ConnectionProperties properties, DatabaseSource source)
		{
			ConnectionProperties = properties;
			DatabaseSource = source;
		}

		/// <summary>
		/// Adds the object that a script creates; a script without a CREATE statement is reported
		/// as a parser message against its file.
		/// </summary>
		protected void AddScript(string script, FileInfo file)
		{
			var match = CreateStatement.Match(script);
			if (!match.Success)
			{
				_parserMessages.Add(new ParserMessage(ParserMessageType.InvalidSyntax, file, 1));
				return;
			}
			var type = match.Groups["type"].Value.ToLowerInvariant();
			type = type == "proc" ? "Procedure" : char.ToUpperInvariant(type[0]) + type.Substring(1);
			var owner = match.Groups["owner"].Success ? match.Groups["owner"].Value : "dbo";
			_objects.Add(new DatabaseObject(type, owner, match.Groups["name"].Value, script));
		}

		/// <summary>
		/// Writes one file per object, &lt;type&gt;/&lt;owner&gt;.&lt;name&gt;.sql, and the folder's
		/// information file.
		/// </summary>
		public void SaveToFolder(string path, ScriptDatabaseInformation information)
		{
			foreach (var obj in _objects)
			{
				var folder = Path.Combine(path, obj.ObjectType);
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, obj.Owner + "." + obj.Name + ".sql"), obj.Script);
			}
			information.Save(path);
		}

		public void Dispose()
		{
		}

		private sealed class DatabaseObject : IDatabaseObject
		{
			public DatabaseObject(string objectType, string owner, string name, string script)
			{
				ObjectType = objectType;
				Owner = owner;
				Name = name;
				Script = script;
			}

			public string ObjectType { get; private set; }
			public string Owner { get; private set; }
			public string Name { get; private set; }
			public string Script { get; private set; }
		}
	}

	public abstract class DataSource
	{
		public string ServerName { get; set; }
		public string DatabaseName { get; set; }
	}

	public class LiveDatabaseSource : DataSource
	{
		public bool IntegratedSecurity { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }

		public ConnectionProperties ToConnectionProperties()
		{
			return new ConnectionProperties
			{
				ServerName = ServerName,
				DatabaseName = DatabaseName,
				IntegratedSecurity = IntegratedSecurity,
				UserName = UserName,
				Password = Password,
			};
		}
	}

	public class BackupDatabaseSource : DataSource
	{
		public List<string> Files { get; set; }
		public List<string> Passwords { get; set; }
		public IBackupSet BackupSet { get; set; }

		public ConnectionProperties ToConnectionProperties()
		{
			return new ConnectionProperties { DatabaseName = BackupSet.Name, BackupFiles = Files };
		}
	}

	public class SourceControlDataSource : DataSource
	{
		public string ExportFolder { get; set; }
	}

	public class FolderDataSource : DataSource
	{
		/// <summary>
		/// The low 32 bits are errors that stop a run; the high ones are warnings.
		/// </summary>
		[Flags]
		public enum ErrorStateFlags : ulong
		{
			None = 0,
			NotRead = 1,
			DoesNotExist = 2,
			Unauthorized = 4,
			IOException = 8,
			NotSupported = 16,
			UnsupportedSqlVersion = 1UL << 32,
			DatabaseInfoBadFormat = 1UL << 33,
			DatabaseInfoPartial = 1UL << 34,
			DatabaseInfoNotFound = 1UL << 35,
		}

		public FolderDataSource(string path)
		{
			Path = path;
			DatabaseName = path;
			Errors = ErrorStateFlags.NotRead;
		}

		public string Path { get; private set; }

		public ErrorStateFlags Errors { get; private set; }

		public ScriptDatabaseInformation DatabaseInformation { get; private set; }

		/// <summary>
		/// Sets the error flags from the folder as it is on disk, and reads its information file.
		/// </summary>
		public void RefreshFromPath()
		{
			Errors = ErrorStateFlags.None;
			DatabaseInformation = null;
			try
			{
				if (!Directory.Exists(Path))
				{
					Errors = ErrorStateFlags.DoesNotExist;
					return;
				}
				Directory.GetFiles(Path, "*.sql", SearchOption.AllDirectories);
				if (!File.Exists(System.IO.Path.Combine(Path, ScriptDatabaseInformation.FileName)))
				{
					Errors = ErrorStateFlags.DatabaseInfoNotFound;
					return;
				}
				DatabaseInformation = ScriptDatabaseInformation.Load(Path);
			}
			catch (UnauthorizedAccessException)
			{
				Errors = ErrorStateFlags.Unauthorized;
			}
			catch (System.IO.IOException)
			{
				Errors = ErrorStateFlags.IOException;
			}
			catch (NotSupportedException)
			{
				Errors = ErrorStateFlags.NotSupported;
			}
			catch (InvalidOperationException)
			{
				Errors = ErrorStateFlags.DatabaseInfoBadFormat;
			}
		}
	}

	/// <summary>
	/// A comparison's sources and options, saved as XML. Passwords are not stored.
	/// </summary>
	public class Project
	{
		public Project()
		{
			ComparisonOptions = Options.Default;
		}

		public DataSource DataSource1 { get; set; }
		public DataSource DataSource2 { get; set; }
		public Options ComparisonOptions { get; set; }
		public string FileName { get; private set; }

		public void SaveToDisk(string path)
		{
			new XElement("Project",
				new XElement("Options", ComparisonOptions),
				Save("DataSource1", DataSource1),
				Save("DataSource2", DataSource2)).Save(path);
		}

		private static XElement Save(string name, DataSource source)
		{
			var live = source as LiveDatabaseSource;
			var folder = source as FolderDataSource;
			var backup = source as BackupDatabaseSource;
			var element = new XElement(name);
			if (live != null)
			{
				element.Add(new XAttribute("Type", "Live"), new XAttribute("Server", live.ServerName), new XAttribute("Database", live.DatabaseName),
					new XAttribute("IntegratedSecurity", live.IntegratedSecurity), new XAttribute("UserName", live.UserName ?? string.Empty));
			}
			else if (folder != null)
			{
				element.Add(new XAttribute("Type", "Scripts"), new XAttribute("Path", folder.Path));
			}
			else if (backup != null)
			{
				element.Add(new XAttribute("Type", "Backup"), new XAttribute("BackupSet", backup.BackupSet.Name),
					backup.Files.Select(f => new XElement("File", f)));
			}
			return element;
		}

		/// <summary>
		/// Loads a saved project; malformed XML raises an XmlException, XML that is not a project a
		/// SerializationException.
		/// </summary>
		public static Project LoadFromDisk(string path)
		{
			var root = XElement.Load(path);
			if (root.Name != "Project" || root.Element("Options") == null)
			{
				throw new Shared.Utils.IO.Serialization.SerializationException(string.Format("{0} is not a project file", path));
			}
			return new Project
			{
				FileName = path,
				ComparisonOptions = (Options)Enum.Parse(typeof(Options), root.Element("Options").Value),
				DataSource1 = Load(root.Element("DataSource1")),
				DataSource2 = Load(root.Element("DataSource2")),
			};
		}

		private static DataSource Load(XElement element)
		{
			switch (element == null ? null : (string)element.Attribute("Type"))
			{
				case "Live":
					var userName = (string)element.Attribute("UserName");
					return new LiveDatabaseSource
					{
						ServerName = (string)element.Attribute("Server"),
						DatabaseName = (string)element.Attribute("Database"),
						IntegratedSecurity = (bool)element.Attribute("IntegratedSecurity"),
						UserName = userName == string.Empty ? null : userName,
					};
				case "Scripts":
					return new FolderDataSource((string)element.Attribute("Path"));
				case "Backup":
					return new BackupDatabaseSource
					{
						Files = element.Elements("File").Select(f => f.Value).ToList(),
						BackupSet = new BackupSet((string)element.Attribute("BackupSet")),
					};
				default:
					return null;
			}
		}
	}

	public enum ParserMessageType
	{
		InvalidSyntax,
		IgnoredCompleteStatement,
		StateMentInIfdefAletered,
		ReferenceNotFound,
	}

	/// <summary>
	/// A problem the script reader found in a file.
	/// </summary>
	public class ParserMessage
	{
		public ParserMessage(ParserMessageType type, FileInfo file, int lineNumber)
		{
			Type = type;
			File = file;
			LineNumber = lineNumber;
		}

		public ParserMessageType Type { get; private set; }
		public FileInfo File { get; private set; }
		public int LineNumber { get; private set; }
	}

	public class Messages
	{
	}

	public class MappingException : Exception
	{
	}

	public class InvalidSnapshotFileException : Exception
	{
	}
}

namespace ZalriLio.SQLCompare.Engine.ReadFromFolder
{
	/// <summary>
	/// A scripts folder's information file, written beside its scripts.
	/// </summary>
	public class ScriptDatabaseInformation
	{
		public const string FileName = "DatabaseInformation.xml";

		internal void Save(string folder)
		{
			new XElement("DatabaseInformation").Save(Path.Combine(folder, FileName));
		}

		/// <summary>
		/// Throws InvalidOperationException for a file that is not an information file.
		/// </summary>
		internal static ScriptDatabaseInformation Load(string folder)
		{
			try
			{
				if (XElement.Load(Path.Combine(folder, FileName)).Name == "DatabaseInformation")
				{
					return new ScriptDatabaseInformation();
				}
			}
			catch (System.Xml.XmlException)
			{
			}
			throw new InvalidOperationException(FileName + " is not a database information file");
		}
	}
}

namespace ZalriLio.SQLCompare.Engine.ReadFromBackup
{
	/// <summary>
	/// A backup file's one set, named after the file.
	/// </summary>
	public class BackupSet : IBackupSet
	{
		public BackupSet(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public bool CanHandle
		{
			get { return true; }
		}
	}

	/// <summary>
	/// Reads the stand-in's backups: a .zip of a scripts folder. A file that is not one raises an
	/// IOException.
	/// </summary>
	public class BackupSetDatabase : Database
	{
		public IList<IBackupSet> GetBackupSets(List<string> files, List<string> passwords)
		{
			var sets = new List<IBackupSet>();
			foreach (var file in files)
			{
				OpenBackup(file).Dispose();
				sets.Add(new BackupSet(Path.GetFileNameWithoutExtension(file)));
			}
			return sets;
		}

		public override void Register(ConnectionProperties properties, Options options)
		{
			Registered(properties, DatabaseSource.BACKUP);
			var file = properties.BackupFiles.First(f => Path.GetFileNameWithoutExtension(f) == properties.DatabaseName);
			using (var backup = OpenBackup(file))
			{
				foreach (var entry in backup.Entries.Where(e => e.FullName.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)).OrderBy(e => e.FullName, StringComparer.Ordinal))
				{
					using (var reader = new StreamReader(entry.Open()))
					{
						AddScript(reader.ReadToEnd(), new FileInfo(Path.Combine(file, entry.FullName)));
					}
				}
			}
		}

		private static System.IO.Compression.ZipArchive OpenBackup(string file)
		{
			try
			{
				return System.IO.Compression.ZipFile.OpenRead(file);
			}
			catch (InvalidDataException ex)
			{
				throw new IOException(string.Format("{0} is not a backup: {1}", file, ex.Message), ex);
			}
		}
	}
}
