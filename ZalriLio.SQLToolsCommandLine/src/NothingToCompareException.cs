/*
 * A CommandLineException subclass that adds no state or behaviour. Its constructors forward to the
 * matching base constructors, including the serialization constructor that [Serializable]
 * deserialization needs, so catch sites can tell this case apart by its type alone.
 */
using System;
using System.Runtime.Serialization;

using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
	[Serializable]
	public class NothingToCompareException : CommandLineException
	{
		public NothingToCompareException()
			: base()
		{
		}

		public NothingToCompareException(string message)
			: base(message)
		{
		}

		public NothingToCompareException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected NothingToCompareException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
