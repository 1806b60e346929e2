using System;
using System.IO;
using System.IO.Compression;

namespace LogWrapper
{
    /// <summary>
    /// Reads BLF binary logs: a file header, then objects, most of them log containers whose
    /// payloads (stored or zlib-compressed) together form one stream of objects; an object may
    /// continue in the next container. All numbers are little-endian.
    /// </summary>
    internal class BlfReader : ILogReader
    {
        private const uint FileSignature = 0x47474F4C;   // "LOGG"
        private const uint ObjectSignature = 0x4A424F4C; // "LOBJ"
        private const uint LogContainer = 10;
        private const uint CanMessage = 1;
        private const uint CanErrorExt = 73;
        private const uint CanMessage2 = 86;
        private const uint CanFdMessage = 100;
        private const uint CanFdMessage64 = 101;
        private const uint CanFdError64 = 104;
        private const uint TimeInNanoseconds = 2;
        private const uint ExtendedId = 0x80000000;

        private readonly Stream _file;
        private long _filePosition;
        // Container payloads not yet parsed; _pending[_pendingStart..] is unread.
        private byte[] _pending = new byte[0];
        private int _pendingStart;
        private int _skipAfterContainer;
        private int _error;

        /// <summary>
        /// Throws InvalidDataException when the file does not start with a BLF header.
        /// </summary>
        public BlfReader(Stream file)
        {
            _file = file;
            BinaryReader reader = new BinaryReader(file);
            if (file.Length < 144 || reader.ReadUInt32() != FileSignature)
                throw new InvalidDataException("No BLF file header");
            _filePosition = reader.ReadUInt32();
            if (_filePosition < 8 || _filePosition > file.Length)
                throw new InvalidDataException("Bad BLF header size");
        }

        public int ReadNext(LogMessage msg)
        {
            if (_error != 0)
                return _error;
            while (true)
            {
                int available = _pending.Length - _pendingStart;
                if (available >= 16)
                {
                    if (BitConverter.ToUInt32(_pending, _pendingStart) != ObjectSignature)
                        return Fail(LogWrapper.ERR_INVALID_DATA);
                    uint size = BitConverter.ToUInt32(_pending, _pendingStart + 8);
                    uint type = BitConverter.ToUInt32(_pending, _pendingStart + 12);
                    int headerSize = BitConverter.ToUInt16(_pending, _pendingStart + 4);
                    if (size < 16 || headerSize < 16 || headerSize > size)
                        return Fail(LogWrapper.ERR_INVALID_DATA);
                    if (size <= available)
                    {
                        int start = _pendingStart;
                        int next = start + (int)size + (int)(size % 4);
                        _skipAfterContainer = Math.Max(0, next - _pending.Length);
                        _pendingStart = Math.Min(next, _pending.Length);
                        if (ParseObject(_pending, start, (int)size, headerSize, type, msg))
                            return LogWrapper.OK;
                        continue;
                    }
                }
                int result = ReadContainer();
                if (result == LogWrapper.ERR_END_OF_FILE && _pending.Length > _pendingStart)
                    return Fail(LogWrapper.ERR_INVALID_FILE);
                if (result != LogWrapper.OK)
                    return result == LogWrapper.ERR_END_OF_FILE ? result : Fail(result);
            }
        }

        private int Fail(int error)
        {
            _error = error;
            return error;
        }

        /// <summary>
        /// Appends the payload of the next log container to the pending bytes, skipping other
        /// objects. -5 at the end of the file, -3 for a cut-off or broken object, -4 when a
        /// payload cannot be inflated.
        /// </summary>
        private int ReadContainer()
        {
            while (true)
            {
                long length = _file.Length;
                if (_filePosition + 16 > length)
                    return LogWrapper.ERR_END_OF_FILE;
                byte[] header = ReadAt(_filePosition, 16);
                uint size = BitConverter.ToUInt32(header, 8);
                uint type = BitConverter.ToUInt32(header, 12);
                if (BitConverter.ToUInt32(header, 0) != ObjectSignature || size < 16)
                    return LogWrapper.ERR_INVALID_FILE;
                if (_filePosition + size > length)
                    return LogWrapper.ERR_INVALID_FILE;
                long objectStart = _filePosition;
                _filePosition += size + (size % 4);
                if (type != LogContainer)
                    continue;
                if (size < 32)
                    return LogWrapper.ERR_INVALID_FILE;
                byte[] container = ReadAt(objectStart + 16, (int)size - 16);
                ushort method = BitConverter.ToUInt16(container, 0);
                int uncompressedSize = (int)BitConverter.ToUInt32(container, 8);
                byte[] data;
                if (method == 0)
                {
                    data = new byte[container.Length - 16];
                    Array.Copy(container, 16, data, 0, data.Length);
                }
                else if (method == 2)
                {
                    data = Inflate(container, 16, uncompressedSize);
                    if (data == null)
                        return LogWrapper.ERR_INVALID_DATA;
                }
                else
                {
                    return LogWrapper.ERR_INVALID_DATA;
                }
                Append(data);
                return LogWrapper.OK;
            }
        }

        private void Append(byte[] data)
        {
            int skip = Math.Min(_skipAfterContainer, data.Length);
            _skipAfterContainer -= skip;
            int rest = _pending.Length - _pendingStart;
            byte[] joined = new byte[rest + data.Length - skip];
            Array.Copy(_pending, _pendingStart, joined, 0, rest);
            Array.Copy(data, skip, joined, rest, data.Length - skip);
            _pending = joined;
            _pendingStart = 0;
        }

        /// <summary>
        /// Inflates a zlib stream (2-byte header, deflate data, Adler-32 trailer); null when it
        /// is broken or shorter than stated.
        /// </summary>
        private static byte[] Inflate(byte[] buffer, int offset, int size)
        {
            if (buffer.Length - offset < 2 || size < 0)
                return null;
            try
            {
                using (MemoryStream compressed = new MemoryStream(buffer, offset + 2, buffer.Length - offset - 2))
                using (DeflateStream inflate = new DeflateStream(compressed, CompressionMode.Decompress))
                {
                    byte[] data = new byte[size];
                    int read = 0;
                    while (read < size)
                    {
                        int count = inflate.Read(data, read, size - read);
                        if (count <= 0)
                            return null;
                        read += count;
                    }
                    return data;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        private byte[] ReadAt(long position, int count)
        {
            byte[] buffer = new byte[count];
            _file.Seek(position, SeekOrigin.Begin);
            int read = 0;
            while (read < count)
            {
                int n = _file.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Fills msg from a CAN or CAN FD object; false for any other object.
        /// </summary>
        private static bool ParseObject(byte[] b, int start, int size, int headerSize, uint type, LogMessage msg)
        {
            if (type != CanMessage && type != CanMessage2 && type != CanErrorExt && type != CanFdMessage
                && type != CanFdMessage64 && type != CanFdError64)
                return false;
            if (headerSize < 32)
                return false;
            uint timeFlags = BitConverter.ToUInt32(b, start + 16);
            ulong stamp = BitConverter.ToUInt64(b, start + 24);
            msg.Time = timeFlags == TimeInNanoseconds ? stamp / 1e9 : stamp / 1e5;
            int p = start + headerSize;
            int bodySize = size - headerSize;
            msg.IsError = msg.IsRemote = msg.IsTx = msg.IsExtended = false;
            msg.IsFDChannel = msg.IsFDF = msg.IsBRS = msg.IsESI = false;
            msg.Id = 0;
            msg.Length = 0;
            Array.Clear(msg.Data, 0, msg.Data.Length);
            switch (type)
            {
                case CanMessage:
                case CanMessage2:
                    if (bodySize < 16)
                        return false;
                    {
                        // channel, flags (bit 0 Tx, bit 7 remote), dlc, id, 8 data bytes
                        msg.Channel = BitConverter.ToUInt16(b, p);
                        byte flags = b[p + 2];
                        SetId(msg, BitConverter.ToUInt32(b, p + 4));
                        msg.IsTx = (flags & 0x01) != 0;
                        msg.IsRemote = (flags & 0x80) != 0;
                        msg.Length = msg.IsRemote ? 0 : Math.Min((int)b[p + 3], 8);
                        Array.Copy(b, p + 8, msg.Data, 0, msg.Length);
                    }
                    return true;
                case CanFdMessage:
                    if (bodySize < 84)
                        return false;
                    {
                        // channel, flags, dlc, id, frame length, bit count, FD flags (EDL, BRS,
                        // ESI), valid data bytes, 5 reserved, 64 data bytes
                        msg.Channel = BitConverter.ToUInt16(b, p);
                        byte flags = b[p + 2];
                        SetId(msg, BitConverter.ToUInt32(b, p + 4));
                        byte fdFlags = b[p + 13];
                        msg.IsTx = (flags & 0x01) != 0;
                        msg.IsRemote = (flags & 0x80) != 0;
                        msg.IsFDChannel = true;
                        msg.IsFDF = (fdFlags & 0x01) != 0;
                        msg.IsBRS = (fdFlags & 0x02) != 0;
                        msg.IsESI = (fdFlags & 0x04) != 0;
                        msg.Length = msg.IsRemote ? 0 : Math.Min((int)b[p + 14], 64);
                        Array.Copy(b, p + 20, msg.Data, 0, msg.Length);
                    }
                    return true;
                case CanFdMessage64:
                    if (bodySize < 40)
                        return false;
                    {
                        // channel, dlc, valid data bytes, tx count, id, frame length, flags,
                        // bit rate and timing fields, bit count, direction, ext data offset, crc,
                        // then the data
                        msg.Channel = b[p];
                        int valid = b[p + 2];
                        SetId(msg, BitConverter.ToUInt32(b, p + 4));
                        uint flags = BitConverter.ToUInt32(b, p + 12);
                        msg.IsTx = b[p + 34] == 1;
                        msg.IsRemote = (flags & 0x0010) != 0;
                        msg.IsFDChannel = true;
                        msg.IsFDF = (flags & 0x1000) != 0;
                        msg.IsBRS = (flags & 0x2000) != 0;
                        msg.IsESI = (flags & 0x4000) != 0;
                        msg.Length = msg.IsRemote ? 0 : Math.Min(Math.Min(valid, 64), bodySize - 40);
                        Array.Copy(b, p + 40, msg.Data, 0, msg.Length);
                    }
                    return true;
                case CanErrorExt:
                    if (bodySize < 2)
                        return false;
                    msg.Channel = BitConverter.ToUInt16(b, p);
                    msg.IsError = true;
                    return true;
                default: // CanFdError64
                    if (bodySize < 1)
                        return false;
                    msg.Channel = b[p];
                    msg.IsError = true;
                    msg.IsFDChannel = true;
                    return true;
            }
        }

        private static void SetId(LogMessage msg, uint id)
        {
            msg.IsExtended = (id & ExtendedId) != 0;
            msg.Id = id & 0x1FFFFFFF;
        }

        public void Dispose()
        {
            _file.Dispose();
        }
    }
}
