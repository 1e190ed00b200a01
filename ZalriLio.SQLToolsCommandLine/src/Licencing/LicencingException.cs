/*
 * An exception for licencing failures, built from a message and optionally an inner cause.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SQLToolsCommandLine.Licencing
{
    [Serializable]
    public class LicencingException : Exception
    {
        public LicencingException(string message) : base(message)
        {
        }

        public LicencingException(string message, Exception cause) : base (message, cause)
        {
        }

        /// <summary>
        /// Lets the base Exception restore its state during deserialization.
        /// </summary>
        protected LicencingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
