using System;

namespace CANLib
{
    /// <summary>
    /// A device could not do what was asked of it.
    /// </summary>
    public class CANHardwareException : Exception
    {
        public CANHardwareException()
        {
        }

        public CANHardwareException(string message)
            : base(message)
        {
        }
    }
}
