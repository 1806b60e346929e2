/*
 * Exception type for the log file device, derived from the CAN hardware exception; SendCan throws
 * it.
 */
using System;
using CANLib;

namespace LoadLogFileCANLib
{
    public class LoadLogFileException : CANHardwareException
    {
        public LoadLogFileException()
            : base()
        {
        }

        public LoadLogFileException(String message)
            : base(message)
        {
        }
    }
}
