using System;
using System.Drawing;
using System.IO;
using System.Threading;
using ZalriLio.SqlChangeset.Common;

namespace ChangesetClient
{
	/// <summary>
	/// A host tool's part: reach the running changeset app (starting it when needed), point it at a
	/// working folder and print that folder's changed files.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var folder = Path.GetFullPath(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
			try
			{
				if (!SourceControlConnection.IsConnectable)
				{
					SourceControlConnection.LaunchSqlChangeset();
					for (var tries = 0; tries < 50 && !SourceControlConnection.IsConnectable; tries++)
					{
						Thread.Sleep(200);
					}
				}

				SourceControlConnection.PositionForm(new Rectangle(100, 100, 640, 480));
				using (var connection = SourceControlConnection.Open())
				{
					connection.ApplicationActions.ChooseWorkingFolder(folder);
					foreach (var file in connection.ChangeList.ListChangedFiles())
					{
						Console.WriteLine("{0}\t{1}", file.Change, file.FileName);
					}
					connection.FormPositioning.RefocusForm();
				}
				return 0;
			}
			catch (SourceControlConnectionException ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
		}
	}
}
