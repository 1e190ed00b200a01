/*
 * Runs the changeset application as a child process under mono and drives it through
 * SourceControlConnection, checks the PathUtils helpers against literal paths and the disk, and
 * round-trips OpenProjectInfo through XmlSerializer. The connection tests share the pipename.txt
 * and location.txt files in SourceControlConnection.ConfigurationPath, and the command-line tests
 * share the static ExitCode and the process console, so the assembly attribute turns off parallel
 * test runs. Each test class instance gets its own temporary folder from TempFolder, and Dispose
 * removes it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Xunit;
using ZalriLio.SqlChangeset;
using ZalriLio.SqlChangeset.Common;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalriLio.Tests
{
	public class ChangesetConnectionTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test watches a fresh folder that
		/// Dispose deletes.
		/// </summary>
		private readonly string _folder = TempFolder.Create();
		private Process _app;

		private static string AppPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangesetApp.exe"); }
		}

		private static string ConfigFile(string name)
		{
			return Path.Combine(SourceControlConnection.ConfigurationPath, name);
		}

		private void StartApp()
		{
			// The app path and the folder are each quoted so that paths with spaces stay single
			// arguments; stdout is redirected so the test can read what the app prints.
			var info = new ProcessStartInfo("mono", "\"" + AppPath + "\" \"" + _folder + "\"")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			_app = Process.Start(info);
			// ReadLine blocks until the app prints its first line, so the app is known to be
			// serving before a test goes on.
			Assert.StartsWith("Serving", _app.StandardOutput.ReadLine());
		}

		/// <summary>
		/// The pipe file's text is expected to end in "-" and the process id, so "name-1234" gives
		/// 1234. This kills a launched app that _app does not refer to.
		/// </summary>
		private static void StopAppNamedInPipeFile()
		{
			var pipe = File.ReadAllText(ConfigFile("pipename.txt"));
			Process.GetProcessById(int.Parse(pipe.Substring(pipe.LastIndexOf('-') + 1))).Kill();
		}

		/// <summary>
		/// Some tests kill the app themselves, so it is killed only while it still runs; the
		/// watched folder is then deleted recursively.
		/// </summary>
		public void Dispose()
		{
			if (_app != null && !_app.HasExited)
			{
				_app.Kill();
			}
			Directory.Delete(_folder, true);
		}

		[Fact]
		public void OpenReachesTheRunningAppAndListsTheWorkingFolderChanges()
		{
			// Files written before the app starts are its baseline; only the changes made after
			// StartApp should be listed.
			File.WriteAllText(Path.Combine(_folder, "kept.sql"), "a");
			File.WriteAllText(Path.Combine(_folder, "gone.sql"), "b");
			StartApp();
			File.WriteAllText(Path.Combine(_folder, "new.sql"), "c");
			File.Delete(Path.Combine(_folder, "gone.sql"));

			using (var connection = SourceControlConnection.Open())
			{
				connection.ApplicationActions.ChooseWorkingFolder(_folder);
				// Keys are bare file names, so lookups below do not depend on the temp folder
				// path.
				var changed = connection.ChangeList.ListChangedFiles().ToDictionary(f => Path.GetFileName(f.FileName), f => f.Change);
				Assert.Equal(Change.Created, changed["new.sql"]);
				Assert.Equal(Change.Missing, changed["gone.sql"]);
				Assert.False(changed.ContainsKey("kept.sql"));
				connection.FormPositioning.RefocusForm();
			}
			// Disposing the connection must not stop the app: it stays connectable afterwards.
			Assert.True(SourceControlConnection.IsConnectable, "Dispose leaves the app running");
		}

		[Fact]
		public void IsConnectableIsFalseWhenThePipeFileNamesNoRunningApp()
		{
			StartApp();
			_app.Kill();
			// Waiting for exit makes sure the process is gone, so the pipe file now names an app
			// that is not running.
			_app.WaitForExit();
			Assert.False(SourceControlConnection.IsConnectable);
			var ex = Assert.Throws<SourceControlConnectionException>(() => SourceControlConnection.Open());
			// The test expects Open to wrap the underlying connect failure rather than drop it.
			Assert.NotNull(ex.InnerException);
		}

		[Fact]
		public void PositionFormReachesTheApp()
		{
			StartApp();
			SourceControlConnection.PositionForm(new Rectangle(1, 2, 30, 40));
			string line;
			// Lines the app prints before the PositionForm line are skipped; if stdout ends first,
			// line is null and the assertion fails.
			while ((line = _app.StandardOutput.ReadLine()) != null && !line.StartsWith("PositionForm"))
			{
			}
			// The expected text is Rectangle's own ToString format for X=1, Y=2, Width=30,
			// Height=40.
			Assert.Equal("PositionForm({X=1,Y=2,Width=30,Height=40})", line);
		}

		[Fact]
		public void LaunchStartsTheAppFromTheLocationFileAndFailsWithoutOne()
		{
			StartApp();
			_app.Kill();
			_app.WaitForExit();
			// The launch is not awaited, so the loop polls IsConnectable up to 50 times at 200 ms,
			// about ten seconds in all.
			SourceControlConnection.LaunchSqlChangeset();
			for (var tries = 0; tries < 50 && !SourceControlConnection.IsConnectable; tries++)
			{
				Thread.Sleep(200);
			}
			Assert.True(SourceControlConnection.IsConnectable);
			// _app refers to the killed process, so Dispose would not stop the launched one; it is
			// found through the pipe file instead.
			StopAppNamedInPipeFile();

			File.Delete(ConfigFile("location.txt"));
			// With location.txt gone, the test expects the launch to fail with
			// SourceControlConnectionException.
			Assert.Throws<SourceControlConnectionException>(() => SourceControlConnection.LaunchSqlChangeset());
		}
	}

	public class PathUtilsTests
	{
		[Fact]
		public void ComparerIgnoresCaseAndTrailingSeparators()
		{
			// Equal paths must also hash equally, or dictionaries keyed with this comparer would
			// miss them.
			Assert.True(PathUtils.Comparer.Equals("/data/Scripts/", "/DATA/scripts"));
			Assert.Equal(PathUtils.Comparer.GetHashCode("/data/Scripts/"), PathUtils.Comparer.GetHashCode("/DATA/scripts"));
			Assert.False(PathUtils.Comparer.Equals("/data", null));
		}

		[Fact]
		public void StartsWithAndTrimStartMatchWholeSegments()
		{
			Assert.True(PathUtils.StartsWith("/dir/sub/file", "/DIR/sub/"));
			// "/dir/sub" must not match the first part of the segment "subdirectory".
			Assert.False(PathUtils.StartsWith("/dir/subdirectory", "/dir/sub"));
			Assert.True(PathUtils.StartsWith(null, ""));
			Assert.Equal("sub/file", PathUtils.TrimStart("/dir/sub/file", "/dir/"));
			// A prefix that ends mid-segment leaves the path unchanged.
			Assert.Equal("/dir/subdirectory", PathUtils.TrimStart("/dir/subdirectory", "/dir/sub"));
		}

		[Fact]
		public void GetRegexMatchesAnyWildcardOnTheWholeName()
		{
			// Patterns are separated by ";" and a space. The test expects "table.sql" to match the
			// first pattern despite its folder part and upper-case extension.
			var regex = PathUtils.GetRegex("sql/*.SQL; a?.txt");
			Assert.Matches(regex, "table.sql");
			// "?" stands for exactly one character: "a.txt" has none there, "abc.txt" has two.
			Assert.DoesNotMatch(regex, "a.txt");
			Assert.Matches(regex, "ab.txt");
			Assert.DoesNotMatch(regex, "abc.txt");
			// The match is anchored to the whole name, so a trailing ".bak" fails it.
			Assert.DoesNotMatch(regex, "table.sql.bak");
			Assert.Matches(PathUtils.GetRegex(""), "");
		}

		[Fact]
		public void CombineJoinsEverySegment()
		{
			Assert.Equal("/a/b/c.sql", PathUtils.Combine("/a", "b", "c.sql"));
			// Combine with no segments is expected to throw ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => PathUtils.Combine());
		}

		[Fact]
		public void DeepestExistingDirectoryAndLongFileNameResolveAgainstTheDisk()
		{
			var folder = TempFolder.Create();
			try
			{
				File.WriteAllText(Path.Combine(folder, "File.sql"), "");
				// Neither "x" nor "y" exists, so the deepest existing directory is the temp folder
				// itself.
				Assert.Equal(folder, PathUtils.GetDeepestExistingDirectory(Path.Combine(folder, "x", "y")));
				Assert.Null(PathUtils.GetDeepestExistingDirectory("a|b"));
				Assert.Equal(Path.Combine(folder, "File.sql"), PathUtils.GetLongFileName(Path.Combine(folder, "File.sql")));
				// A path that does not exist is expected back unchanged.
				Assert.Equal(Path.Combine(folder, "missing", "f"), PathUtils.GetLongFileName(Path.Combine(folder, "missing", "f")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void IsValidRootedPathRefusesEmptyLongWildcardAndRelativePaths()
		{
			Assert.False(PathUtils.IsValidRootedPath(null));
			Assert.False(PathUtils.IsValidRootedPath(""));
			// 300 characters after the drive makes the path too long to be valid.
			Assert.False(PathUtils.IsValidRootedPath(@"C:\" + new string('a', 300)));
			Assert.False(PathUtils.IsValidRootedPath(@"C:\dir\*.sql"));
			Assert.False(PathUtils.IsValidRootedPath(@"dir\file.sql"));
		}
	}

	public class OpenProjectInfoTests
	{
		[Fact]
		public void RoundTripsThroughXmlSerializerAndDisplaysTheQuotedPath()
		{
			// The name holds a quoted part; DisplayPath is expected to be the text inside the
			// quotes.
			var info = new OpenProjectInfo("\"$/Project/Db\" on server", "Db", "someone", "/work/db");
			var serializer = new XmlSerializer(typeof(OpenProjectInfo));
			var text = new StringWriter();
			serializer.Serialize(text, info);

			var copy = (OpenProjectInfo)serializer.Deserialize(new StringReader(text.ToString()));
			Assert.Equal(info, copy);
			Assert.Equal(info.GetHashCode(), copy.GetHashCode());
			Assert.Equal("$/Project/Db", copy.DisplayPath);
			// A name without quotes is displayed whole.
			Assert.Equal("plain", new OpenProjectInfo("plain", "", null, "").DisplayPath);
			// Only the third constructor argument differs, and that alone breaks equality.
			Assert.NotEqual(info, new OpenProjectInfo(info.Name, info.Path, "other", info.LocalPath));

			// Inside a larger document, the reader must end past each element.
			var list = new[] { info, new OpenProjectInfo("second", "Two", "someone", "/work/two") };
			var listSerializer = new XmlSerializer(typeof(OpenProjectInfo[]));
			var listText = new StringWriter();
			listSerializer.Serialize(listText, list);
			Assert.Equal(list, (OpenProjectInfo[])listSerializer.Deserialize(new StringReader(listText.ToString())));
		}
	}

	internal static class TempFolder
	{
		/// <summary>
		/// The "N" format gives 32 hex digits without dashes, so each folder name is unique and has
		/// no separators.
		/// </summary>
		public static string Create()
		{
			var folder = Path.Combine(Path.GetTempPath(), "zalrilio-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
