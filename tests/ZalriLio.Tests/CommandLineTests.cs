/*
 * Checks that CmdLineSpecStream merges the common argument spec into a product's spec, and that
 * CommandProcessor.CheckParserMessages logs every script parser message before failing the run
 * with ParseFailure. ConsoleCapture redirects Console.Out and Console.Error while the code under
 * test writes to them, and restores the original writers when disposed. Both CheckParserMessages
 * tests reset the static ExitCode first, since it persists between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLCompare.Engine;
using ZalriLio.SQLToolsCommandLine;

namespace ZalriLio.Tests
{
	public class CmdLineSpecStreamTests
	{
		private static Stream Spec(string xml)
		{
			return new MemoryStream(Encoding.UTF8.GetBytes(xml));
		}

		[Fact]
		public void MergedSpecKnowsTheProductAndTheCommonArguments()
		{
			// The test expects the placeholder comment to be replaced by the common argument
			// definitions, so scripts1, backup2 and include become known.
			var spec = new CmdLineSpecStream(Spec("<arguments><arg name=\"verbose\" /><!--##SqlToolsCmdLineCommonSpec##--></arguments>"));
			var parameters = new Parameters(new[] { "/verbose", "/scripts1:/db/one", "/backup2:b.zip", "/include:identical" }, spec);

			Assert.NotNull(parameters["verbose"]);
			Assert.Equal("/db/one", parameters["scripts1"]);
			// backup2 is defined as a list, so a single value still comes back as an ArrayList
			// holding "b.zip".
			Assert.Equal(new ArrayList { "b.zip" }, parameters["backup2"]);
			// include is split by parts: the outer list holds one entry per value, and each entry
			// lists that value's ":"-separated parts, here just "identical".
			Assert.Equal("identical", ((IList)((IList)parameters["include"])[0])[0]);
		}

		[Fact]
		public void SpecWithoutThePlaceholderGetsNoCommonArguments()
		{
			var spec = new CmdLineSpecStream(Spec("<arguments><arg name=\"verbose\" /></arguments>"));
			// Without the placeholder, scripts1 is unknown to the spec, and Parameters throws on
			// unknown arguments.
			Assert.Throws<CommandLineException>(() => new Parameters(new[] { "/scripts1:/db/one" }, spec));
		}
	}

	public class CheckParserMessagesTests
	{
		private static Parameters Arguments(params string[] args)
		{
			// Only the common arguments are defined, which is enough for the flags that
			// CheckParserMessages reads.
			return new Parameters(args, new CmdLineSpecStream(new MemoryStream(Encoding.UTF8.GetBytes("<arguments><!--##SqlToolsCmdLineCommonSpec##--></arguments>"))));
		}

		private static readonly ICollection<ParserMessage> Messages = new[]
		{
			new ParserMessage(ParserMessageType.InvalidSyntax, new FileInfo("/db/Table/dbo.A.sql"), 3),
			new ParserMessage(ParserMessageType.ReferenceNotFound, new FileInfo("/db/View/dbo.B.sql"), 7),
		};

		[Fact]
		public void EveryMessageIsLoggedBeforeTheRunFailsWithParseFailure()
		{
			ExitCode.Value = ExitCodes.Success;
			using (var console = new ConsoleCapture())
			{
				// The failure message should name the scripts folder, and each message should
				// reach standard error as its file path followed by "(line N)".
				var ex = Assert.Throws<FatalExecutionException>(() => CommandProcessor.CheckParserMessages(Arguments(), "/db", Messages));
				Assert.Contains("/db", ex.Message);
				Assert.Contains("/db/Table/dbo.A.sql (line 3)", console.Error);
				Assert.Contains("/db/View/dbo.B.sql (line 7)", console.Error);
			}
			Assert.Equal(ExitCodes.ParseFailure, ExitCode.Value);
		}

		[Fact]
		public void IgnoreParserErrorsOrNoMessagesLetTheRunGoOn()
		{
			ExitCode.Value = ExitCodes.Success;
			// /ignoreParserErrors lets the same messages through without throwing or changing the
			// exit code.
			CommandProcessor.CheckParserMessages(Arguments("/ignoreParserErrors"), "/db", Messages);
			CommandProcessor.CheckParserMessages(Arguments(), "/db", new ParserMessage[0]);
			Assert.Equal(ExitCodes.Success, ExitCode.Value);
		}
	}

	/// <summary>
	/// Captures what the code under test writes to the console.
	/// </summary>
	internal sealed class ConsoleCapture : IDisposable
	{
		/// <summary>
		/// The original writers are kept so Dispose can restore them; nested captures must be
		/// disposed in reverse order.
		/// </summary>
		private readonly TextWriter _out = Console.Out;
		private readonly TextWriter _error = Console.Error;
		private readonly StringWriter _capturedOut = new StringWriter();
		private readonly StringWriter _capturedError = new StringWriter();

		public ConsoleCapture()
		{
			Console.SetOut(_capturedOut);
			Console.SetError(_capturedError);
		}

		public string Out
		{
			get { return _capturedOut.ToString(); }
		}

		public string Error
		{
			get { return _capturedError.ToString(); }
		}

		public void Dispose()
		{
			Console.SetOut(_out);
			Console.SetError(_error);
		}
	}
}
