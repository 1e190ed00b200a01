using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Useful functions for comparing and examining paths.
	/// </summary>
	public static class PathUtils
	{
		/// <summary>
		/// Comparer for path names. Handles trailing slashes and comparing the forward and backward
		/// directory separators.
		/// </summary>
		public static readonly StringComparer Comparer = NormalizingStringComparer.Instance;

		/// <summary>
		/// Comparer for just the name part of a path.
		/// </summary>
		public static readonly StringComparer NameComparer = StringComparer.InvariantCultureIgnoreCase;

		[Serializable]
		private sealed class NormalizingStringComparer : StringComparer
		{
			/// <summary>
			/// Shared stateless instance that PathUtils.Comparer exposes.
			/// </summary>
			public static readonly NormalizingStringComparer Instance = new NormalizingStringComparer();
			private readonly StringComparer _comparer = StringComparer.InvariantCultureIgnoreCase;

			/// <summary>
			/// Strips every trailing separator and turns forward slashes into back slashes, so
			/// "C:/a/b/" and "C:\a\b" both become "C:\a\b". A bare root such as "C:\" loses its
			/// slash and becomes "C:".
			/// </summary>
			public static string Normalize(string path)
			{
				if (path == null)
				{
					return null;
				}

				return path
					.TrimEnd(DirectorySeparatorChars)
					.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
			}

			public override int Compare(string x, string y)
			{
				// Reference-equal inputs, including two nulls, compare as equal without
				// normalizing; null then sorts before any string.
				if ((object)x == (object)y)
				{
					return 0;
				}
				if (x == null)
				{
					return -1;
				}
				if (y == null)
				{
					return 1;
				}

				x = Normalize(x);
				y = Normalize(y);
				return _comparer.Compare(x, y);
			}

			public override bool Equals(string x, string y)
			{
				// Two nulls are equal, but null never equals a non-null path.
				if ((object)x == (object)y)
				{
					return true;
				}
				if (x == null)
				{
					return false;
				}
				if (y == null)
				{
					return false;
				}

				x = Normalize(x);
				y = Normalize(y);
				return _comparer.Equals(x, y);
			}

			public override int GetHashCode(string obj)
			{
				// Hashing uses the same normalization as Equals, so paths that differ only by
				// trailing or forward slashes land in the same bucket.
				if (obj == null)
				{
					throw new ArgumentNullException("obj");
				}

				obj = Normalize(obj);
				return _comparer.GetHashCode(obj);
			}
		}

		private static readonly char[] DirectorySeparatorChars = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
		private static readonly char[] InvalidPathChars = GetInvalidPathChars();
		/// <summary>
		/// Accepts a drive root such as "C:\", or a drive or UNC share followed by one or more
		/// segments with an optional trailing separator; segments may not contain quotes, angle
		/// brackets, pipes, wildcards, colons or separators.
		/// </summary>
		private static readonly Regex absolutePathRegex = new Regex("^(?:[A-Z]:[\\\\/]|(?:[A-Z]:|[\\\\/][\\\\/][^\"<>|*?:\\\\/]+)(?:[\\\\/][^\"<>|*?:\\\\/]+)+[\\\\/]?)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		/// <summary>
		/// The maximum path length on the largest part of Windows.
		/// </summary>
		public const int MaximumPathLength = 260;

		/// <summary>
		/// Gets the list of characters that are not allowed in a path.
		/// </summary>
		/// <returns>An array containing the characters that are not allowed in path and file names.</returns>
		/// <remarks>
		/// We can't just use <see cref="Path.GetInvalidPathChars"/> because it doesn't include all the invalid characters.
		/// The full list is constructed at: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/fileio/base/naming_a_file.asp
		/// </remarks>
		public static char[] GetInvalidPathChars()
		{
			// where we append the path seperator characters on see http://msdn.microsoft.com/library/en-us/fileio/fs/naming_a_file.asp
			// which says that \ is path seperator, and / is command switch
			const string paths = "\"<>|*?" + "/";
			// Forward slash is included, so any path written with forward slashes counts as
			// invalid here.
			return paths.ToCharArray();
		}

		/// <summary>
		/// Returns a value indicating whether a path is valid and rooted.
		/// </summary>
		/// <param name="path">The path to examine.</param>
		/// <returns>True if the path is valid and rooted, otherwise False.</returns>
		public static bool IsValidRootedPath(string path)
		{
			// Check for nulls.
			if (String.IsNullOrEmpty(path))
			{
				return false;
			}

			// Check path length before doing any other pattern checking.
			if (path.Length > MaximumPathLength)
			{
				// Longer paths are rejected before the regex and the framework path calls run on
				// them.
				return false;
			}

			// Ensure the path doesn't contain any wildards.
			if (path.IndexOfAny(InvalidPathChars) >= 0)
			{
				return false;
			}

			// Use a regular expression to check if we are dealing with a full path.
			if (!absolutePathRegex.Match(path).Success)
			{
				return false;
			}

			// The .NET normalisation has no surprises now so can be used to check the path.
			try
			{
				if (!Path.IsPathRooted(path))
				{
					return false;
				}
				// Called only for its exceptions; any failure in parsing the path makes it
				// invalid.
				Path.GetDirectoryName(path);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether a folder or file path starts with a given path.
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <param name="startsWith">The start path to check.</param>
		/// <returns>True if the path starts with the specified start path, otherwise False.</returns>
		/// <remarks>
		/// Especially useful for checking if folders are contained by covered directories. If you use string.StartsWith
		/// directly you need to remember to append a directory separator character to both parameters to prevent one path
		/// from being a 'cut off' version of another pathname and returning a false positive.
		/// </remarks>
		/// <example>
		/// PathUtils.StartsWith(@"C:\dir\subdir\subsubdir",  @"C:\dir\") returns <c>true</c>.
		/// @"C:\dir\subdirectory\".StartsWith(@"C:\dir\sub")    returns <c>true</c> (no directory separators, potentially erroneous).
		/// @"C:\dir\subdirectory\".StartsWith(@"C:\dir\sub\")   returns <c>false</c> (has directory separators, but is the wrong path, correct).
		/// PathUtils.StartsWith(    @"C:\dir\subdirectory\", @"C:\dir\sub\") returns <c>false</c> (has directory separators, but is the wrong path, correct).
		/// </example>
		public static bool StartsWith(string path, string startsWith)
		{
			// An empty prefix matches every path, including null or empty ones.
			if (String.IsNullOrEmpty(startsWith))
			{
				return true;
			}
			if (String.IsNullOrEmpty(path))
			{
				return false;
			}

			// A separator is appended to both sides so a prefix only matches whole segments:
			// "C:\dir\subdirectory\" does not start with "C:\dir\sub".
			path = NormalizingStringComparer.Normalize(path) + Path.DirectorySeparatorChar;
			startsWith = NormalizingStringComparer.Normalize(startsWith) + Path.DirectorySeparatorChar;

			return path.StartsWith(startsWith, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Removes the specified starting directory or file path from the given path.
		/// </summary>
		/// <param name="path">The path to remove the starting directory or file from.</param>
		/// <param name="start">The start path to remove.</param>
		/// <returns>The given path with the start path portion removed, or if the start path was not a valid portion of the given path then the full given path.</returns>
		public static string TrimStart(string path, string start)
		{
			if (!StartsWith(path, start))
			{
				return path;
			}

			// The cut length comes from the raw start minus its trailing separators, and leading
			// separators are then dropped, so TrimStart(@"C:\dir\sub\file", @"C:\dir\") gives
			// "sub\file". The match ignores slash direction and case, but the cut is by character
			// count.
			return path.Substring(start.TrimEnd(DirectorySeparatorChars).Length).TrimStart(DirectorySeparatorChars);
		}

		/// <summary>
		/// Given a path, locates the deepest folder along that path that exists on the local file system.
		/// </summary>
		/// <param name="path">The path to locate a root folder for.</param>
		/// <returns>The path of the closest folder that currently exists, near the given path.</returns>
		public static string GetDeepestExistingDirectory(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			// Only characters after the first position are checked here, unlike in
			// IsValidRootedPath.
			if (path.IndexOfAny(InvalidPathChars) > 0)
			{
				return null;
			}

			try
			{
				// Climbs one parent at a time; past the root GetDirectoryName returns null, which
				// ends the loop and is returned.
				while (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
				{
					path = Path.GetDirectoryName(path);
				}
				return path;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Combines paths.
		/// </summary>
		/// <param name="paths">The paths to combine.</param>
		/// <returns>A combined path.</returns>
		public static string Combine(params string[] paths)
		{
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}
			// At least one segment is required; the first is the base that the rest are combined
			// onto.
			if (paths.Length == 0)
			{
				throw new ArgumentOutOfRangeException("paths");
			}

			var path = paths[0];
			for (var i = 1; i < paths.Length; i++)
			{
				path = Path.Combine(path, paths[i]);
			}
			return path;
		}

		/// <summary>
		/// Converts a list of wildcard patterns to a regular expression that matches any of them.
		/// </summary>
		/// <param name="wildcards">The list of wildcards, separated by semi-colons.</param>
		/// <returns>Regular expression.</returns>
		public static Regex GetRegex(string wildcards)
		{
			if (wildcards == null)
			{
				throw new ArgumentNullException("wildcards");
			}

			var pattern = new StringBuilder();
			var expressions = wildcards.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var expression in expressions)
			{
				var wildcard = expression.Trim();
				if (wildcard.Length == 0)
				{
					continue;
				}

				// Any directory part is dropped, so "sql\*.txt" matches on "*.txt" alone.
				wildcard = wildcard.Substring(wildcard.LastIndexOfAny(DirectorySeparatorChars) + 1);
				wildcard = Regex.Escape(wildcard);
				// After escaping, "*" becomes any run of characters, and "?" matches exactly one
				// character.
				wildcard = wildcard.Replace("\\*", ".*").Replace("\\?", ".");

				if (pattern.Length > 0)
				{
					pattern.Append('|');
				}
				pattern.Append(wildcard);
			}

			// The alternatives are anchored as a group, so every pattern must match the whole
			// name. If no patterns are given the regex matches only the empty string.
			return new Regex("^(?:" + pattern + ")$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}

		/// <summary>
		/// This method will attempt to correct windows filenames that include 8.3 conventions.
		/// If the full path cannot be resolved then it'll return the fileName as supplied.
		/// </summary>
		/// <param name="fileName">A partial or full path to a file or directory.</param>
		/// <returns>The fully qualified path name to the file.</returns>
		public static string GetLongFileName(string fileName)
		{
			return GetLongFileName(fileName, true);
		}

		/// <summary>
		/// Gets the long filename (pathname safe version with long paths).
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="recursive">if set to <c>true</c> [recursive].</param>
		/// <returns>The pathname safe version with long paths, suitable for comparison.</returns>
		public static string GetLongFileName(string path, bool recursive)
		{
			if (path == null)
			{
				return null;
			}

			var basePath = Path.GetDirectoryName(path);
			// GetDirectoryName returns null for a root such as "C:\", so roots come back
			// unchanged.
			if (basePath == null)
			{
				return path;
			}

			if (recursive)
			{
				// Resolves each parent from the top down, so the lookups below use long names
				// throughout.
				basePath = GetLongFileName(basePath);
			}

			var target = Path.GetFileName(path);

			try
			{
				if (Directory.Exists(basePath))
				{
					// First attempt to find a directory with this name, if there's one there.
					var directories = Directory.GetDirectories(basePath, target);
					if (directories.Length > 0)
					{
						// Searching with the name as the pattern makes the file system return its
						// stored long spelling.
						return directories[0];
					}

					// Next see if there is a single file with this name.
					var files = Directory.GetFiles(basePath, target);
					if (files.Length > 0)
					{
						return files[0];
					}
				}
			}
			catch (Exception)
			{
				// We've failed to locate a folder, or we can't list that folder (for permission
				// reasons, security reasons, or whatever) so return then pathname unchanged.
			}

			// If nothing was found, the possibly resolved parent is joined with the name as given.
			return Path.Combine(basePath, target);
		}
	}
}
