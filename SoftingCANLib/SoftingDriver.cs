/*
 * Enumerates CANL2 channels and reports whether any exist, reached mainly through the lazily
 * created Instance, which SoftingDevice.CheckPluggedIn also uses. getDeviceList queries every
 * channel with a temporary channel object and wraps each entry in a new plugged-in SoftingDevice.
 * GetNumberOfChannels reuses one lazily created channel object and only counts. InitializeBool
 * turns a zero count or any exception into false.
 */
using CANL2dotNET;
using CANLib;
using System;
using System.Collections.Generic;


namespace SoftingCANLib
{
    public class SoftingDriver : IDriver
    {
        private CANL2Channel _driver;
        private static SoftingDriver _instance = null;
        private CHDSNAPSHOT _channelConfig = new CHDSNAPSHOT();

        public SoftingDriver()
        {

        }

        public static SoftingDriver Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SoftingDriver();
                }
                return _instance;
            }
        }

        void Initialize()
        {
            if (GetNumberOfChannels() <= 0)
            {
               throw new CANHardwareException();
            }
        }

        public bool InitializeBool()
        {
            try
            {
                Initialize();

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public void UnInitialize()
        {

        }

        /// <summary>
        /// Offers 100 snapshot slots; the call rewrites count to the number of channels found, and
        /// any non-OK result yields an empty list rather than an exception.
        /// </summary>
        public List<IDevice> getDeviceList()
        {
            List<IDevice> deviceList = new List<IDevice>();

            CANL2Channel tempHandle = new CANL2Channel();

            uint count = 100;
            CHDSNAPSHOT[] channelConfig = new CHDSNAPSHOT[count];

            if (tempHandle.CANL2_get_all_CAN_channels(ref count, ref channelConfig) != (int)ReturnValues.CANL2_OK)
            {
                return deviceList;
            }

            for (int i = 0; i < count; i++)
            {
                SoftingDevice newDevice = new SoftingDevice(channelConfig[i].ChannelName, channelConfig[i].u32PhysCh, channelConfig[i].u32Serial);
                deviceList.Add(newDevice);
            }
            return deviceList;
        }

        /// <summary>
        /// Passes a one-slot array and reads the channel count back through the ref argument; a
        /// sharing error or any result below CANL2_OK is reported as 0 channels.
        /// </summary>
        public int GetNumberOfChannels()
        {
            uint uiResult = 1;
            if (_driver == null)
            {
                _driver = new CANL2Channel();
            }
            CHDSNAPSHOT[] channelConfig = new CHDSNAPSHOT[uiResult];

            int res = _driver.CANL2_get_all_CAN_channels(ref uiResult, ref channelConfig);
            if (res == (int)ReturnValues.CANL2_SharingError)
            {
                uiResult = 0;
            }
            if (res < (int)ReturnValues.CANL2_OK)
            {
                uiResult = 0;
            }
            return (int)uiResult;
        }

    }
}
