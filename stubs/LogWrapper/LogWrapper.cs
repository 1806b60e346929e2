// Stand-in for the native CAN log-file library the program calls through LogWrapper: a managed
// reader and writer of the log formats, with the calls, handles and return codes the program
// uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace LogWrapper
{
    /// <summary>
    /// Opens CAN log files by handle and reads or writes them message by message. Handles start
    /// at 1 and may be used from several threads.
    /// </summary>
    public static class LogWrapper
    {
        public const int FORMAT_ASC = 1;
        public const int FORMAT_CSV = 2;
        public const int FORMAT_BLF = 3;
        public const int MODE_READ = 1;
        public const int MODE_WRITE = 2;
        public const int MODE_COMPRESS = 8;

        public const int OK = 0;
        public const int ERR_GENERAL = -1;
        public const int ERR_FORMAT_NOT_SUPPORTED = -2;
        public const int ERR_INVALID_FILE = -3;
        public const int ERR_INVALID_DATA = -4;
        public const int ERR_END_OF_FILE = -5;
        public const int ERR_INVALID_HANDLE = -6;
        public const int ERR_FILE_NOT_FOUND = -7;

        private static readonly Dictionary<int, IDisposable> _files = new Dictionary<int, IDisposable>();
        private static int _nextHandle = 1;

        /// <summary>
        /// Opens a log file to read (mode 1) or to write (mode 2, plus 8 to compress the
        /// containers of a BLF file). Returns a handle (at least 1) or a negative error code.
        /// </summary>
        public static int CML_OpenFile(char[] fileName, int format, int mode)
        {
            string name = new string(fileName).TrimEnd('\0');
            if (format != FORMAT_ASC && format != FORMAT_BLF)
                return ERR_FORMAT_NOT_SUPPORTED;
            if ((mode & MODE_WRITE) != 0)
                return OpenForWriting(name, format, (mode & MODE_COMPRESS) != 0);
            if ((mode & MODE_READ) == 0)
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
            return Add(reader);
        }

        private static int OpenForWriting(string name, int format, bool compress)
        {
            try
            {
                FileStream stream = new FileStream(name, FileMode.Create, FileAccess.Write, FileShare.Read);
                return Add(format == FORMAT_BLF ? (ILogWriter)new BlfWriter(stream, compress) : new AscWriter(stream));
            }
            catch (IOException)
            {
                return ERR_GENERAL;
            }
            catch (UnauthorizedAccessException)
            {
                return ERR_GENERAL;
            }
        }

        private static int Add(IDisposable file)
        {
            lock (_files)
            {
                int handle = _nextHandle++;
                _files[handle] = file;
                return handle;
            }
        }

        /// <summary>
        /// Writes a CAN message to a file opened for writing; the message name and signal text go
        /// into ASC lines after the direction and after the data, and are left out of BLF files.
        /// Returns 0, or -6 for a handle that is not open for writing.
        /// </summary>
        public static int CML_WriteMessage(int handle, double timestamp, short channel, int arbId_32bit, bool isExtended,
            bool isTx, bool isRemoteFrame, int dataLength, byte[] data, bool isErrorFrame, bool isFDChannel,
            bool isFDFormatIndicator, bool isBitRateSwitch, bool isFDErrorStateIndicator, string messageName, string signalText)
        {
            ILogWriter writer = Find(handle) as ILogWriter;
            if (writer == null)
                return ERR_INVALID_HANDLE;
            LogMessage msg = new LogMessage();
            msg.Time = timestamp;
            msg.Channel = channel;
            msg.Id = (uint)arbId_32bit & 0x1FFFFFFF;
            msg.IsExtended = isExtended || (arbId_32bit & 0x80000000) != 0;
            msg.IsTx = isTx;
            msg.IsRemote = isRemoteFrame;
            msg.IsError = isErrorFrame;
            msg.IsFDChannel = isFDChannel;
            msg.IsFDF = isFDFormatIndicator;
            msg.IsBRS = isBitRateSwitch;
            msg.IsESI = isFDErrorStateIndicator;
            msg.Length = Math.Max(0, Math.Min(dataLength, Math.Min(data.Length, msg.Data.Length)));
            Array.Copy(data, msg.Data, msg.Length);
            lock (writer)
                writer.Write(msg, messageName, signalText);
            return OK;
        }

        /// <summary>
        /// Reads the next CAN message. Returns 0 with every output set, -5 at the end of the file,
        /// -3 or -4 where the file cannot be read further, -6 for an unknown handle.
        /// </summary>
        public static int CML_ReadNextMessage(int handle, ref double timestamp, ref short channel, ref int arbId_32bit, ref bool isExtended,
            ref bool isTx, ref bool isRemoteFrame, ref int dataLength, byte[] data, ref bool isErrorFrame, ref bool isFDChannel,
            ref bool isFDFormatIndicator, ref bool isBitRateSwitch, ref bool isFDErrorStateIndicator)
        {
            ILogReader reader = Find(handle) as ILogReader;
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
            IDisposable file;
            lock (_files)
            {
                if (!_files.TryGetValue(handle, out file))
                    return ERR_INVALID_HANDLE;
                _files.Remove(handle);
            }
            lock (file)
                file.Dispose();
            return OK;
        }

        private static IDisposable Find(int handle)
        {
            lock (_files)
            {
                IDisposable file;
                return _files.TryGetValue(handle, out file) ? file : null;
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

    internal interface ILogWriter : IDisposable
    {
        /// <summary>
        /// Writes one frame; name and signal text may be null.
        /// </summary>
        void Write(LogMessage msg, string messageName, string signalText);
    }
}
