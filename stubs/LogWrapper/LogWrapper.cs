// Stand-in for the native CAN log-file library the program calls through LogWrapper: a managed
// reader of the log formats, with the calls, handles and return codes the program uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace LogWrapper
{
    /// <summary>
    /// Opens CAN log files by handle and reads them message by message. Handles start at 1 and
    /// may be used from several threads.
    /// </summary>
    public static class LogWrapper
    {
        public const int FORMAT_ASC = 1;
        public const int FORMAT_CSV = 2;
        public const int FORMAT_BLF = 3;
        public const int MODE_READ = 1;

        public const int OK = 0;
        public const int ERR_GENERAL = -1;
        public const int ERR_FORMAT_NOT_SUPPORTED = -2;
        public const int ERR_INVALID_FILE = -3;
        public const int ERR_INVALID_DATA = -4;
        public const int ERR_END_OF_FILE = -5;
        public const int ERR_INVALID_HANDLE = -6;
        public const int ERR_FILE_NOT_FOUND = -7;

        private static readonly Dictionary<int, ILogReader> _files = new Dictionary<int, ILogReader>();
        private static int _nextHandle = 1;

        /// <summary>
        /// Opens a log file. Returns a handle (at least 1) or a negative error code.
        /// </summary>
        public static int CML_OpenFile(char[] fileName, int format, int mode)
        {
            string name = new string(fileName).TrimEnd('\0');
            if ((mode & MODE_READ) == 0)
                return ERR_FORMAT_NOT_SUPPORTED;
            if (format != FORMAT_ASC && format != FORMAT_BLF)
                return ERR_FORMAT_NOT_SUPPORTED;
            if (!File.Exists(name))
                return ERR_FILE_NOT_FOUND;
            ILogReader reader;
            FileStream stream = null;
            try
            {
                stream = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                if (format == FORMAT_BLF)
                    reader = new BlfReader(stream);
                else
                    reader = new AscReader(stream);
            }
            catch (InvalidDataException)
            {
                stream.Dispose();
                return ERR_INVALID_FILE;
            }
            catch (IOException)
            {
                if (stream != null)
                    stream.Dispose();
                return ERR_GENERAL;
            }
            catch (UnauthorizedAccessException)
            {
                return ERR_GENERAL;
            }
            lock (_files)
            {
                int handle = _nextHandle++;
                _files[handle] = reader;
                return handle;
            }
        }

        /// <summary>
        /// Reads the next CAN message. Returns 0 with every output set, -5 at the end of the file,
        /// -3 or -4 where the file cannot be read further, -6 for an unknown handle.
        /// </summary>
        public static int CML_ReadNextMessage(int handle, ref double timestamp, ref short channel, ref int arbId_32bit, ref bool isExtended,
            ref bool isTx, ref bool isRemoteFrame, ref int dataLength, byte[] data, ref bool isErrorFrame, ref bool isFDChannel,
            ref bool isFDFormatIndicator, ref bool isBitRateSwitch, ref bool isFDErrorStateIndicator)
        {
            ILogReader reader = Find(handle);
            if (reader == null)
                return ERR_INVALID_HANDLE;
            LogMessage msg = new LogMessage();
            int result;
            lock (reader)
                result = reader.ReadNext(msg);
            if (result != OK)
                return result;
            timestamp = msg.Time;
            channel = (short)msg.Channel;
            arbId_32bit = (int)(msg.IsExtended ? (msg.Id | 0x80000000) : msg.Id);
            isExtended = msg.IsExtended;
            isTx = msg.IsTx;
            isRemoteFrame = msg.IsRemote;
            dataLength = Math.Min(msg.Length, Math.Min(data.Length, msg.Data.Length));
            Array.Copy(msg.Data, data, dataLength);
            isErrorFrame = msg.IsError;
            isFDChannel = msg.IsFDChannel;
            isFDFormatIndicator = msg.IsFDF;
            isBitRateSwitch = msg.IsBRS;
            isFDErrorStateIndicator = msg.IsESI;
            return OK;
        }

        /// <summary>
        /// Closes a handle. Returns -6 for a handle that is not open.
        /// </summary>
        public static int CML_CloseFile(int handle)
        {
            ILogReader reader;
            lock (_files)
            {
                if (!_files.TryGetValue(handle, out reader))
                    return ERR_INVALID_HANDLE;
                _files.Remove(handle);
            }
            lock (reader)
                reader.Dispose();
            return OK;
        }

        private static ILogReader Find(int handle)
        {
            lock (_files)
            {
                ILogReader reader;
                return _files.TryGetValue(handle, out reader) ? reader : null;
            }
        }
    }

    /// <summary>
    /// One frame as a log file holds it. Id is the bare identifier.
    /// </summary>
    internal class LogMessage
    {
        public double Time;
        public int Channel;
        public uint Id;
        public bool IsExtended;
        public bool IsTx;
        public bool IsRemote;
        public bool IsError;
        public bool IsFDChannel;
        public bool IsFDF;
        public bool IsBRS;
        public bool IsESI;
        public int Length;
        public byte[] Data = new byte[64];
    }

    internal interface ILogReader : IDisposable
    {
        /// <summary>
        /// Fills msg with the next frame and returns 0, or returns an error code.
        /// </summary>
        int ReadNext(LogMessage msg);
    }
}
