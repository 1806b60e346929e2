using System;

namespace CANopenLibrary
{
    /// <summary>
    /// A CANopen operation failed.
    /// </summary>
    [Serializable]
    public class CANopenException : Exception
    {
        public CANopenException() { }
        public CANopenException(string message) : base(message) { }
        public CANopenException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor, used when the exception is rebuilt from serialized data.
        /// </summary>
        protected CANopenException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
