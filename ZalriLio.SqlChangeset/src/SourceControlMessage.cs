using System;

namespace ZalriLio.SqlChangeset
{
	/// <summary>
	/// A message from source control.
	/// </summary>
	public class SourceControlMessage
	{
		private readonly string _text;
		private readonly string _messageType;

		/// <summary>
		/// The message text itself.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
		}

		/// <summary>
		/// The message type.
		/// </summary>
		public string MessageType
		{
			get
			{
				return _messageType;
			}
		}

		/// <summary>
		/// Creates a new instance of a source control message.
		/// </summary>
		public SourceControlMessage(string text, string messageType)
		{
			// Both values are required, so ToString always gets non-null parts.
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			if (messageType == null)
			{
				throw new ArgumentNullException("messageType");
			}

			_text = text;
			_messageType = messageType;
		}

		/// <summary>
		/// Returns a description of the source control message.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: {1}", MessageType, Text);
		}
	}
}
