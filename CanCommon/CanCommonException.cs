/*
 * Exception type for errors raised by this code, such as rejecting an empty database name, with
 * the usual constructors plus the serialization one.
 */
using System;

namespace CanCommon
{
    [Serializable()]
    public class CanCommonException : System.Exception
    {
        public CanCommonException() : base() { }
        public CanCommonException(string message) : base(message) { }
        public CanCommonException(string message, System.Exception inner) : base(message, inner) { }

        protected CanCommonException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
