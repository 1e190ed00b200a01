// Stand-in for the SQL Changeset application, the host program that the client library talks to.
// It is not part of this project: it only serves the library's remote object over IPC so the
// library, its example and its tests can run. File statuses come from the working folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using ZalriLio.SqlChangeset.Common;

namespace ChangesetApp
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var folder = Path.GetFullPath(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
			var pipeName = "SqlChangeset-" + Process.GetCurrentProcess().Id;

			ChannelServices.RegisterChannel(new IpcChannel(pipeName), false);
			RemotingServices.Marshal(new ChangesetLink(folder), "ScLink");

			var configurationPath = SourceControlConnection.ConfigurationPath;
			Directory.CreateDirectory(configurationPath);
			File.WriteAllText(Path.Combine(configurationPath, "location.txt"), Assembly.GetExecutingAssembly().Location);
			File.WriteAllText(Path.Combine(configurationPath, "pipename.txt"), pipeName);
			Console.WriteLine("Serving {0} at ipc://{1}/ScLink", folder, pipeName);

			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>
	/// The one remote object: change list, window positioning and application actions.
	/// </summary>
	public sealed class ChangesetLink : MarshalByRefObject, IChangeList, IFormPositioning, ISqlChangesetActions
	{
		private string _folder;
		private Dictionary<string, string> _atStart;

		public ChangesetLink(string folder)
		{
			ChooseFolder(folder);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		private void ChooseFolder(string folder)
		{
			_folder = folder;
			_atStart = Snapshot(folder);
		}

		private static Dictionary<string, string> Snapshot(string folder)
		{
			var stamps = new Dictionary<string, string>(PathUtils.Comparer);
			foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				stamps[file] = Stamp(file);
			}
			return stamps;
		}

		private static string Stamp(string file)
		{
			var info = new FileInfo(file);
			return info.LastWriteTimeUtc.Ticks + ":" + info.Length;
		}

		private Change StatusOf(string file)
		{
			string stamp;
			var existed = _atStart.TryGetValue(file, out stamp);
			if (!File.Exists(file))
			{
				return existed ? Change.Missing : Change.NoFile;
			}
			if (!existed)
			{
				return Change.Created;
			}
			return stamp == Stamp(file) ? Change.NoChange : Change.Modified;
		}

		private static void Received(string call, params object[] args)
		{
			Console.WriteLine("{0}({1})", call, string.Join(", ", args));
		}

		public ICollection<FileWithStatus> ListFiles(string directory)
		{
			Received("ListFiles", directory);
			var files = new List<FileWithStatus>();
			foreach (var file in Directory.GetFiles(directory))
			{
				files.Add(new FileWithStatus(file, StatusOf(file)));
			}
			return files;
		}

		public ICollection<string> ListSubdirectories(string directory)
		{
			Received("ListSubdirectories", directory);
			return Directory.GetDirectories(directory);
		}

		public IDictionary<string, Change> GetFileStatus(ICollection<string> fileNames)
		{
			Received("GetFileStatus", string.Join(", ", fileNames));
			var statuses = new Dictionary<string, Change>();
			foreach (var file in fileNames)
			{
				statuses[file] = StatusOf(file);
			}
			return statuses;
		}

		public ICollection<FileWithStatus> ListChangedFiles()
		{
			Received("ListChangedFiles");
			var files = new SortedSet<string>(_atStart.Keys, PathUtils.Comparer);
			files.UnionWith(Directory.GetFiles(_folder, "*", SearchOption.AllDirectories));
			var changed = new List<FileWithStatus>();
			foreach (var file in files)
			{
				var change = StatusOf(file);
				if (change != Change.NoChange)
				{
					changed.Add(new FileWithStatus(file, change));
				}
			}
			return changed;
		}

		public void PositionForm(Rectangle position)
		{
			Received("PositionForm", position);
		}

		public void RefocusForm()
		{
			Received("RefocusForm");
		}

		public void ChooseWorkingFolder(string workingFolder)
		{
			Received("ChooseWorkingFolder", workingFolder);
			if (!PathUtils.Comparer.Equals(workingFolder, _folder))
			{
				ChooseFolder(Path.GetFullPath(workingFolder));
			}
		}

		/// <summary>
		/// A client's Dispose closes its connection only; the app keeps running.
		/// </summary>
		public void Dispose()
		{
			Received("Dispose");
		}

		public event EventHandler<FileStatusChangedEventArgs> FileStatusChanged
		{
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		public IDictionary<string, CheckOutResult> CheckOutIfUpToDate(ICollection<string> fileNames, bool checkOnly)
		{
			throw new NotSupportedException();
		}

		public bool CheckIn(ICollection<string> fileNames, string comment)
		{
			throw new NotSupportedException();
		}

		public IList<string> GetCoveredDirectories()
		{
			throw new NotSupportedException();
		}

		public bool IsPathCovered(string path)
		{
			throw new NotSupportedException();
		}

		public void UncheckOut(ICollection<string> fileNames)
		{
			throw new NotSupportedException();
		}

		public void ShowDiff(string fileName)
		{
			throw new NotSupportedException();
		}

		public void Refresh(string directory)
		{
			throw new NotSupportedException();
		}

		public void GetLatestVersion(string directory)
		{
			throw new NotSupportedException();
		}

		public void ShowConfigureProjectsDialogue()
		{
			throw new NotSupportedException();
		}

		public void OpenPendingChangeset(string workingFolder)
		{
			throw new NotSupportedException();
		}
	}
}
