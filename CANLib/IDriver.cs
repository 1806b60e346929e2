using System.Collections.Generic;

namespace CANLib
{
    /// <summary>
    /// A vendor's driver: lists the channels it finds as devices.
    /// </summary>
    public interface IDriver
    {
        /// <summary>
        /// False when the driver or any channel is missing.
        /// </summary>
        bool InitializeBool();
        List<IDevice> getDeviceList();
    }
}
