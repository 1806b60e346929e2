/*
 * Exception type for configuration errors; its three constructors only forward their arguments to
 * Exception.
 */
using System;

namespace ConfigurationXMLParser
{
    public class XMLParserException : Exception
    {
        public XMLParserException()
        { }

        public XMLParserException(string message)
            : base(message)
        { }

        public XMLParserException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
