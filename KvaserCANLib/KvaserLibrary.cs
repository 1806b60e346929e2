/*
 * Exposes the CANlib library (canlib32.dll) to the program through P/Invoke declarations, some of
 * which bind one native function more than once so it can fill buffers of different types. The
 * singleton driver asks the library how many channels exist, reports whether the library is
 * usable, and turns each channel number into a CKvaserDevice. It also reads channel data as text
 * or as a number. A missing DLL counts as no channels, while other call failures come back as a
 * canStatus for the caller to check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using CANLib;

namespace KvaserCANLib
{
    /// <summary>
    /// Status codes of the CANlib functions; 0 is success, errors are negative.
    /// </summary>
    public enum canStatus
    {
        /// <summary>
        /// Callers compare against canOK; every named error here is negative.
        /// </summary>
        canOK = 0,
        canERR_PARAM = -1,
        canERR_NOMSG = -2,
        canERR_NOTFOUND = -3,
        canERR_NOCHANNELS = -5,
        canERR_NOTINITIALIZED = -8,
        canERR_INVHANDLE = -10,
        canERR_TXBUFOFL = -13,
        canERR_HARDWARE = -15,
        canERR_NOT_SUPPORTED = -19,
        canERR_INTERNAL = -30,
        canERR__RESERVED = -44
    }

    /// <summary>
    /// A user I/O port number and value (8 bytes, as the driver takes it).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct canUserIoPortData
    {
        /// <summary>
        /// Field order is part of the native layout: portNo first, then portValue, 4 bytes each, so
        /// reordering them changes what the driver reads.
        /// </summary>
        public uint portNo;
        public uint portValue;
    }

    /// <summary>
    /// A CANlib call failed.
    /// </summary>
    public class KvaserHWException : CANHardwareException
    {
        public KvaserHWException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The CANlib functions the device calls, in canlib32.dll.
    /// </summary>
    public static class MyImportedKvaserDll
    {
        /// <summary>
        /// Every import names this file; if it cannot be loaded the first call throws
        /// DllNotFoundException, which InitializeBool and getDeviceList catch and the other methods
        /// do not.
        /// </summary>
        private const string Dll = "canlib32.dll";

        [DllImport(Dll, EntryPoint = "canGetNumberOfChannels")]
        public static extern canStatus canGetNumberOfChannels(out int channelCount);
        /// <summary>
        /// These three imports are one native function; bufsize must be the size of the buffer each
        /// one passes: 8 for the ulong, 4 for the uint, and the builder's capacity for text.
        /// </summary>
        [DllImport(Dll, EntryPoint = "canGetChannelData")]
        public static extern canStatus _canGetChannelData_uquad(int channel, int item, ref ulong buffer, int bufsize);
        [DllImport(Dll, EntryPoint = "canGetChannelData")]
        public static extern canStatus _canGetChannelData_uint(int channel, int item, ref uint buffer, int bufsize);
        [DllImport(Dll, EntryPoint = "canGetChannelData")]
        public static extern canStatus _canGetChannelData_string(int channel, int item, StringBuilder buffer, int bufsize);
        [DllImport(Dll)]
        public static extern int canOpenChannel(int channel, int flags);
        [DllImport(Dll)]
        public static extern canStatus canClose(int handle);
        [DllImport(Dll)]
        public static extern canStatus canAccept(int handle, int envelope, int flag);
        /// <summary>
        /// Same pattern for canIoCtl: the uint overload passes 4 bytes and the port overload passes
        /// the 8-byte struct.
        /// </summary>
        [DllImport(Dll, EntryPoint = "canIoCtl")]
        public static extern canStatus _canIoCtl_uint(int handle, uint func, ref uint buffer, int bufsize);
        [DllImport(Dll, EntryPoint = "canIoCtl")]
        public static extern canStatus _canIoCtl_uipd(int handle, uint func, ref canUserIoPortData buffer, int bufsize);
        [DllImport(Dll)]
        public static extern canStatus canSetBusParams(int handle, int freq, uint tseg1, uint tseg2, uint sjw, uint noSamp, uint syncmode);
        [DllImport(Dll)]
        public static extern canStatus canSetBusParamsFd(int handle, int freqBrs, uint tseg1Brs, uint tseg2Brs, uint sjwBrs);
        [DllImport(Dll)]
        public static extern canStatus canSetBusOutputControl(int handle, uint drivertype);
        [DllImport(Dll)]
        public static extern canStatus canBusOn(int handle);
        [DllImport(Dll)]
        public static extern canStatus canBusOff(int handle);
        [DllImport(Dll)]
        public static extern canStatus canFlushReceiveQueue(int handle);
        [DllImport(Dll)]
        public static extern canStatus canWrite(int handle, int id, byte[] msg, uint dlc, uint flags);
        /// <summary>
        /// The library writes the frame bytes into msg, so the caller must allocate that array
        /// before the call.
        /// </summary>
        [DllImport(Dll)]
        public static extern canStatus canRead(int handle, out int id, byte[] msg, out uint dlc, out uint flags, out ulong time);
        [DllImport(Dll)]
        public static extern canStatus canReadStatus(int handle, ref uint flags);
    }

    /// <summary>
    /// The CANlib driver: its channels as devices, and their channel data.
    /// </summary>
    public class KvaserDriver : IDriver
    {
        /// <summary>
        /// Created once when the class is first used, and Instance hands out only this object.
        /// </summary>
        private static readonly KvaserDriver _instance = new KvaserDriver();

        public static KvaserDriver Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// False when the driver is missing or has no channel.
        /// </summary>
        public bool InitializeBool()
        {
            try
            {
                int count;
                // The call must succeed and the count must be above zero, so a working library
                // with no channels still gives false.
                return MyImportedKvaserDll.canGetNumberOfChannels(out count) == canStatus.canOK && count > 0;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// One device per channel; none when the driver is missing.
        /// </summary>
        public List<IDevice> getDeviceList()
        {
            List<IDevice> devices = new List<IDevice>();
            int count;
            try
            {
                // Any failure status gives an empty list rather than an exception, and
                // InitializeBool does not have to be called first.
                if (MyImportedKvaserDll.canGetNumberOfChannels(out count) != canStatus.canOK)
                    return devices;
            }
            catch (DllNotFoundException)
            {
                return devices;
            }
            // Channel numbers run from 0 to count - 1, so with 3 channels the list holds devices
            // 0, 1 and 2.
            for (int channel = 0; channel < count; channel++)
                devices.Add(new CKvaserDevice(channel));
            return devices;
        }

        public canStatus canGetChannelData(int channel, int item, ref string value)
        {
            StringBuilder buffer = new StringBuilder(256);
            // bufsize is taken from Capacity, so the 256-character buffer and the size the library
            // is told cannot disagree.
            canStatus status = MyImportedKvaserDll._canGetChannelData_string(channel, item, buffer, buffer.Capacity);
            // value is set even when the call fails, so check the returned status before using it.
            value = buffer.ToString();
            return status;
        }

        public canStatus canGetChannelData(int channel, int item, ref uint value)
        {
            // value goes to the library by reference as 4 bytes; use it only when the status is
            // canOK.
            return MyImportedKvaserDll._canGetChannelData_uint(channel, item, ref value, sizeof(uint));
        }
    }
}
