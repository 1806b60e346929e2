/*
 * Driver class for log file playback whose members are not implemented: each of its three methods
 * throws a general Exception when called.
 */
using System;
using System.Collections.Generic;
using CANLib;

namespace LoadLogFileCANLib
{
    public class LoadLogFileDriver : IDriver
    {
        private void Initialize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool InitializeBool()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<IDevice> getDeviceList()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
