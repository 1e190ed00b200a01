/*
 * Event data pairing one file name with its Change status, both fixed at construction and
 * read-only afterwards.
 */
using System;

namespace ZalriLio.SqlChangeset.Common
{
	public class FileStatusChangedEventArgs : EventArgs
	{
		private readonly string _fileName;
		private readonly Change _change;

		public string FileName
		{
			get
			{
				return _fileName;
			}
		}

		public Change Change
		{
			get
			{
				return _change;
			}
		}

		public FileStatusChangedEventArgs(string fileName, Change change)
		{
			// Only null is rejected; an empty name passes.
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			_fileName = fileName;
			_change = change;
		}
	}
}
