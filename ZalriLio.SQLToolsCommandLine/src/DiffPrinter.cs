/*
 * Prints a table of database differences to the logger: a header naming both databases and the
 * column titles, then rows for each difference that passes a filter, framed by dashed rules.
 * Column widths come from IColumnWidths, and every cell is padded or cut by Truncate so the
 * columns line up. When the owner or name change shown for DB2 will not fit beside the object
 * name, it moves to a continuation line indented under the name column.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLCompare;
using ZalriLio.SQLCompare.Engine;

namespace ZalriLio.SQLToolsCommandLine
{
	public class DiffPrinter
	{
		/// <summary>
		/// Always returns exactly length characters. Shorter input is padded with spaces. Input of
		/// length or more is cut to length-1 characters plus one space, so "Columns" at width 5
		/// gives "Colu " and neighbouring columns never touch.
		/// </summary>
		private static string Truncate(string s, int length)
		{
			if (s.Length >= length)
				s = s.Substring(0, length - 1);
			return s.PadRight(length);
		}

		private static void PrintDiff(IDifference diff, IColumnWidths colWidths)
		{
			var typeName = Truncate(diff.ObjectTypeName, colWidths.ObjectType);
			var overflow = string.Empty;

			string name = diff.DifferenceName;
			StringBuilder ownerSchemaStr = new StringBuilder();

			// The suffix is built only when the object exists in both databases. It shows DB2's
			// differing owner, differing name, or both, for example "->[dbo].[Orders2]".
			if(diff.Obj1 != null && diff.Obj2 != null)
			{
				bool ownerDidOverride = false;

				//if owner exists and is different, add it to the string
				if(diff.Obj1.Owner != diff.Obj2.Owner && diff.Obj2.Owner != null)
				{
					ownerDidOverride = true;
					ownerSchemaStr.AppendFormat("->[{0}]", diff.Obj2.Owner);
				}

				//if names are different, add them to the string
				if(diff.Obj1.Name != diff.Obj2.Name)
				{
					ownerSchemaStr.Append(ownerDidOverride ? "." : "->");
					ownerSchemaStr.AppendFormat("[{0}]", diff.Obj2.Name);
				}
			}
			string nameColumn;
			// The -1 leaves room for the space that Truncate adds. If the name and suffix together
			// are too long, the name stands alone and the suffix goes to the overflow line.
			if(name.Length + ownerSchemaStr.Length > colWidths.ObjectName - 1)
			{
				nameColumn = name;
				overflow = string.Format("{0}{1}{2}", Environment.NewLine, new string(' ', colWidths.ObjectType), Truncate(ownerSchemaStr.ToString(), colWidths.ObjectName));
			}
			else
				nameColumn = name + ownerSchemaStr;

			// The name, with or without its suffix, is shortened from the left by the shared
			// helper and then padded or cut to the exact column width.
			nameColumn = Truncate(StringUtils.LeftTruncate(nameColumn, 0.3f, 3, colWidths.ObjectName-1), colWidths.ObjectName);

			// A difference with several summary lines repeats the type and name on each line, and
			// each line carries the same overflow.
			foreach (string summaryLine in diff.DifferenceSummaryLines)
			{
				Logger.Log(typeName + nameColumn + summaryLine + overflow);
			}
		}

		protected static void PrintSummary<T>(Database db1, Database db2, IEnumerable<T> diffs, Predicate<T> includeDiff, IColumnWidths colWidths) where T : IDifference
		{
			Logger.Log(string.Empty);
			Logger.Log(Strings.LOG_SUMMARY);
			Logger.Log(new string('=', ConsoleHelper.Columns - 1));
			Logger.Log("DB1 = " + CommandProcessor.GetDatabaseIdentifier(db1));
			Logger.Log("DB2 = " + CommandProcessor.GetDatabaseIdentifier(db2));
			Logger.Log(string.Empty);
			Logger.Log(string.Format("{0}{1}{2}{3}{4}",
				Strings.COL_OBJECTTYPE.PadRight(colWidths.ObjectType),
				Strings.COL_NAME.PadRight(colWidths.ObjectName),
				colWidths.RecordsCount != 0 ? Strings.COL_RECORDS.PadRight(colWidths.RecordsCount) : string.Empty,
				"DB1".PadRight(colWidths.DB1Status),
				"DB2".PadRight(colWidths.DB2Status)
				));
			string thickLine = new string('-', ConsoleHelper.Columns - 1);
			Logger.Log(thickLine);
			foreach (T diff in diffs)
				if(includeDiff(diff))
					PrintDiff(diff, colWidths);

			Logger.Log(thickLine);
		}
	}
}
