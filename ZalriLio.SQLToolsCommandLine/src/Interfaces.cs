/*
 * Declares the contracts the command-line tools share: widths for verbose output columns, a
 * disposable controller that holds a project, parameters, collected messages and script database
 * information and runs pending tasks, and a description of one named difference between two
 * database objects.
 */
using System;
using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLCompare.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils;
using System.Xml.Xsl;
using ZalriLio.Shared.SQL.ExecutionBlock;

namespace ZalriLio.SQLToolsCommandLine
{
	/// <summary>
	/// Widths of the display columns for verbose outputs
	/// </summary>
	public interface IColumnWidths
	{
		int	ObjectType {get;}
		int	ObjectName {get;}
		int	RecordsCount {get;}
		int	DB1Status {get;}
		int	DB2Status {get;}
	}

	/// <summary>
	/// Controller for running tasks
	/// </summary>
	public interface IController : IDisposable
	{
		Project				Project							{get;}
		ExecutionBlock		DirectedExecutionBlock			{get;}
		Messages			DirectedMessages				{get;}
		Messages			DirectedWarnings				{get;}
		/// <summary>
		/// Parameters is the only member here with a setter, so callers can replace it on an
		/// existing controller.
		/// </summary>
		Parameters			Parameters						{set;get;}
		ScriptDatabaseInformation
							ScriptDBInfo					{get;}

		ProgressExecResult	RunPendingTasks(WorkerThreadExceptionEvent exceptionHandler );
	}

	public interface IDifference
	{
		string						ObjectTypeName				{get;}
		string						DifferenceName				{get;}
		IDatabaseObject				Obj1						{get;}
		IDatabaseObject				Obj2						{get;}
		string[]					DifferenceSummaryLines		{get;}
	}
}
