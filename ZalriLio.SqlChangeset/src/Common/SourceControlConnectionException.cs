using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Thrown when the running SQL Changeset application cannot be reached or located.
	/// </summary>
	[Serializable]
	public class SourceControlConnectionException : Exception
	{
		/// <summary>
		/// Creates a new instance with a message.
		/// </summary>
		public SourceControlConnectionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates a new instance with a message and the failure that caused it.
		/// </summary>
		public SourceControlConnectionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed so the exception can cross the remoting boundary.
		/// </summary>
		protected SourceControlConnectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
