using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using ZalriLio.SqlChangeset;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Represents a connection to the source control system.
	/// </summary>
	public sealed class SourceControlConnection : IDisposable
	{
		private readonly IChangeList _changeList;
		private readonly IFormPositioning _formPositioning;
		private ISqlChangesetActions _applicationActions;
		private bool _dontDisposeTheChangeList;

		/// <summary>
		/// Gets the changelist to interact with.
		/// </summary>
		public IChangeList ChangeList
		{
			get
			{
				return _changeList;
			}
		}

		/// <summary>
		/// Gets the interface to interact with moving Sql Changeset around.
		/// </summary>
		public IFormPositioning FormPositioning
		{
			get
			{
				return _formPositioning;
			}
		}

		/// <summary>
		/// Gets the actions that can be invoked on the host application.
		/// </summary>
		public ISqlChangesetActions ApplicationActions
		{
			get
			{
				return _applicationActions;
			}
		}

		private SourceControlConnection(IChangeList changeList, IFormPositioning formPositioning, ISqlChangesetActions actions)
		{
			if (changeList == null)
			{
				throw new ArgumentNullException("changeList");
			}
			if (formPositioning == null)
			{
				throw new ArgumentNullException("formPositioning");
			}
			if (actions == null)
			{
				throw new ArgumentNullException("actions");
			}

			_changeList = changeList;
			_formPositioning = formPositioning;
			_applicationActions = actions;
		}

		/// <summary>
		/// Whether a connection could be made in order to interact with source control.
		/// </summary>
		public static bool IsConnectable
		{
			get
			{
				try
				{
					// Probes by opening and disposing a connection; any failure, including a
					// missing pipe file, reports false.
					using (Open())
					{
					}
					return true;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Positions the form that hosts the active working folder in the supplied position.
		/// </summary>
		public static void PositionForm(Rectangle desktopBounds)
		{
			// Failures are swallowed, so positioning is best effort when the app is not running.
			try
			{
				using (var connection = Open())
				{
					connection.FormPositioning.PositionForm(desktopBounds);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Opens a connection to the source control system, if there is one.
		/// </summary>
		/// <exception cref="SourceControlConnectionException">Opening the connection failed.</exception>
		public static SourceControlConnection Open()
		{
			try
			{
				// The app writes its IPC channel name into the versioned configuration folder; if
				// the file is missing, the connection fails.
				var pipeName = File.ReadAllText(Path.Combine(ConfigurationPath, "pipename.txt"));

				// Use .net remoting to attach an object
				var changeList = (IChangeList)Activator.GetObject(
					typeof(IChangeList), string.Format("ipc://{0}/ScLink", pipeName));
				// Activator.GetObject only builds a proxy; this remote call forces a round trip so
				// an unreachable channel fails here, inside the catch.
				changeList.ToString();
				// One remote object serves all three interfaces; the casts fail if it does not
				// implement them.
				return new SourceControlConnection(changeList, (IFormPositioning)changeList, (ISqlChangesetActions)changeList);
			}
			catch (Exception ex)
			{
				throw new SourceControlConnectionException("Failed to connect to SQL Changeset", ex);
			}
		}

		private static string GetExecutableLocation()
		{
			// The registry key is per assembly version, so a client built for another version will
			// not find this install.
			using (var key = Registry.LocalMachine.OpenSubKey(@"Software\ZalriLio\SQL Changeset\" + ChangesetVersion))
			{
				if (key != null)
				{
					var path = key.GetValue("ExeLocation") as string;
					if (path != null && File.Exists(path))
					{
						return path;
					}
				}
			}

			// Falls back to a location file in the configuration folder when the registry has no
			// usable path.
			var locationFile = Path.Combine(ConfigurationPath, "location.txt");
			try
			{
				if (File.Exists(locationFile))
				{
					var location = File.ReadAllText(locationFile);
					if (File.Exists(location))
					{
						return location;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}

			return null;
		}

		/// <summary>
		/// Launches Sql Changeset. Used if it is installed on the machine, but isn't running.
		/// </summary>
		/// <exception cref="SourceControlConnectionException">Cannot locate Sql Changeset - it probably isn't installed.</exception>
		public static void LaunchSqlChangeset()
		{
			var exe = GetExecutableLocation();
			if (exe == null)
			{
				throw new SourceControlConnectionException("Cannot locate SQL Changeset executable");
			}

			Process.Start(exe);
		}

		/// <summary>
		/// Returns the current version of SQL Changeset this class is built to communicate with.
		/// </summary>
		/// <returns>The current version of SQL Changeset this class is built to communicate with.</returns>
		public static Version ChangesetVersion
		{
			get
			{
				// The assembly version picks both the registry key and the configuration folder,
				// so client and app must match.
				return Assembly.GetAssembly(typeof (SourceControlConnection)).GetName().Version;
			}
		}

		/// <summary>
		/// Returns the configuration settings path.
		/// </summary>
		public static string ConfigurationPath
		{
			get
			{
				return PathUtils.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
					"ZalriLio",
					"SQL Changeset",
					ChangesetVersion.ToString());
			}
		}

		/// <summary>
		/// Releases all resources used by the <see cref="SourceControlConnection"/>.
		/// </summary>
		public void Dispose()
		{
			// Nothing in the code shown sets this flag, so Dispose always disposes the remote
			// change list.
			if (_dontDisposeTheChangeList)
			{
				return;
			}

			_changeList.Dispose();
		}
	}
}
