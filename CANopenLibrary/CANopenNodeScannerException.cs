/*
 * Exception for node scanner errors, derived from CANopenException, with the usual empty, message,
 * inner-exception and serialization constructors.
 */
using System;

namespace CANopenLibrary
{
   [Serializable]
    public class CANopenNodeScannerException : CANopenException
    {
        public CANopenNodeScannerException() { }
        public CANopenNodeScannerException(string message) : base(message) { }
        public CANopenNodeScannerException(string message, Exception inner) : base(message, inner) { }
      protected CANopenNodeScannerException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
