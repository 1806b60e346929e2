/*
 * Writes CAN frames as ASC text or BLF binary logs. AscWriter puts its header out when it is
 * constructed, adds one line per Write call and adds the closing trigger-block line only in
 * Dispose. BlfWriter first reserves a zeroed 144-byte header and gathers objects in memory. It
 * writes them out as a container once 128 KiB are pending and again in Dispose, which then seeks
 * back to fill in the header. A file whose writer is never disposed therefore lacks its trailer or
 * header.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LogWrapper
{
    /// <summary>
    /// Writes ASC text logs in the form AscReader reads: a header with "base hex  timestamps
    /// absolute", then one line per frame between "Begin Triggerblock" and "End TriggerBlock".
    /// </summary>
    internal class AscWriter : ILogWriter
    {
        private const uint FlagEDL = 0x1000;
        private const uint FlagBRS = 0x2000;
        private const uint FlagESI = 0x4000;
        private const uint FlagRemote = 0x10;

        private readonly StreamWriter _writer;

        public AscWriter(Stream stream)
        {
            _writer = new StreamWriter(stream, Encoding.GetEncoding("iso-8859-1"));
            string date = DateTime.Now.ToString("ddd MMM dd HH:mm:ss.fff yyyy", CultureInfo.InvariantCulture);
            _writer.WriteLine("date " + date);
            _writer.WriteLine("base hex  timestamps absolute");
            _writer.WriteLine("no internal events logged");
            _writer.WriteLine("Begin Triggerblock " + date);
        }

        public void Write(LogMessage msg, string messageName, string signalText)
        {
            StringBuilder line = new StringBuilder();
            line.Append(msg.Time.ToString("F6", CultureInfo.InvariantCulture).PadLeft(11));
            string id = msg.Id.ToString("X") + (msg.IsExtended ? "x" : "");
            string direction = msg.IsTx ? "Tx" : "Rx";
            string name = string.IsNullOrEmpty(messageName) ? "" : " " + messageName;
            if (msg.IsFDChannel)
            {
                line.AppendFormat(" CANFD {0,3} {1}", msg.Channel, direction);
                if (msg.IsError)
                {
                    line.Append(" ErrorFrame");
                }
                else
                {
                    uint flags = (msg.IsFDF ? FlagEDL : 0) | (msg.IsBRS ? FlagBRS : 0) | (msg.IsESI ? FlagESI : 0) | (!msg.IsFDF && msg.IsRemote ? FlagRemote : 0);
                    line.AppendFormat(" {0,8}{1} {2} {3} {4:x} {5,2}", id, name, msg.IsBRS ? 1 : 0, msg.IsESI ? 1 : 0, DlcOf(msg.Length), msg.Length);
                    AppendData(line, msg);
                    line.AppendFormat(" 0 0 {0:x}", flags);
                }
            }
            else if (msg.IsError)
            {
                line.AppendFormat(" {0} ErrorFrame", msg.Channel);
            }
            else
            {
                line.AppendFormat(" {0}  {1,-15} {2}{3}   {4} {5:x}", msg.Channel, id, direction, name, msg.IsRemote ? "r" : "d", msg.IsRemote ? 0 : msg.Length);
                AppendData(line, msg);
            }
            if (!string.IsNullOrEmpty(signalText))
                line.Append("  ").Append(signalText);
            _writer.WriteLine(line.ToString());
        }

        private static void AppendData(StringBuilder line, LogMessage msg)
        {
            for (int i = 0; i < msg.Length; i++)
                line.Append(' ').Append(msg.Data[i].ToString("X2"));
        }

        /// <summary>
        /// The data length code of a CAN FD frame of that many bytes.
        /// </summary>
        internal static int DlcOf(int length)
        {
            int[] lengths = { 12, 16, 20, 24, 32, 48, 64 };
            if (length <= 8)
                return length;
            int code = Array.FindIndex(lengths, l => l >= length);
            return 9 + (code < 0 ? lengths.Length - 1 : code);
        }

        public void Dispose()
        {
            _writer.WriteLine("End TriggerBlock");
            _writer.Dispose();
        }
    }

    /// <summary>
    /// Writes BLF binary logs in the form BlfReader reads: the file header, then log containers
    /// of CAN, CAN FD and error objects with nanosecond time stamps, stored or zlib-compressed.
    /// The header's counts, sizes and start and stop times are filled in on closing.
    /// </summary>
    internal class BlfWriter : ILogWriter
    {
        private const int FileHeaderSize = 144;
        private const int ContainerPayloadSize = 128 * 1024;
        private const uint ObjectSignature = 0x4A424F4C; // "LOBJ"
        private const uint TimeInNanoseconds = 2;

        private readonly Stream _file;
        private readonly bool _compress;
        private readonly MemoryStream _pending = new MemoryStream();
        private readonly BinaryWriter _pendingWriter;
        private readonly DateTime _started = DateTime.Now;
        private long _uncompressedSize = FileHeaderSize;
        private uint _objectCount;
        private double? _firstTime;
        private double _lastTime;

        public BlfWriter(Stream file, bool compress)
        {
            _file = file;
            _compress = compress;
            _pendingWriter = new BinaryWriter(_pending);
            _file.Write(new byte[FileHeaderSize], 0, FileHeaderSize);
        }

        public void Write(LogMessage msg, string messageName, string signalText)
        {
            BinaryWriter w = _pendingWriter;
            uint type = msg.IsError ? 73u : msg.IsFDChannel ? 100u : 1u;
            int bodySize = msg.IsError ? 32 : msg.IsFDChannel ? 84 : 16;
            w.Write(ObjectSignature);
            w.Write((ushort)32);
            w.Write((ushort)1);
            w.Write((uint)(32 + bodySize));
            w.Write(type);
            w.Write(TimeInNanoseconds);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ulong)Math.Round(msg.Time * 1e9));
            byte flags = (byte)((msg.IsTx ? 0x01 : 0) | (msg.IsRemote ? 0x80 : 0));
            uint id = msg.Id | (msg.IsExtended ? 0x80000000 : 0);
            if (msg.IsError)
            {
                w.Write((ushort)msg.Channel);
                w.Write(new byte[30]);
            }
            else if (msg.IsFDChannel)
            {
                w.Write((ushort)msg.Channel);
                w.Write(flags);
                w.Write((byte)AscWriter.DlcOf(msg.Length));
                w.Write(id);
                w.Write((uint)0);
                w.Write((byte)0);
                w.Write((byte)((msg.IsFDF ? 0x01 : 0) | (msg.IsBRS ? 0x02 : 0) | (msg.IsESI ? 0x04 : 0)));
                w.Write((byte)msg.Length);
                w.Write(new byte[5]);
                w.Write(msg.Data, 0, 64);
            }
            else
            {
                w.Write((ushort)msg.Channel);
                w.Write(flags);
                w.Write((byte)msg.Length);
                w.Write(id);
                w.Write(msg.Data, 0, 8);
            }
            _objectCount++;
            if (!_firstTime.HasValue)
                _firstTime = msg.Time;
            _lastTime = msg.Time;
            if (_pending.Length >= ContainerPayloadSize)
                WriteContainer();
        }

        private void WriteContainer()
        {
            byte[] payload = _pending.ToArray();
            _pending.SetLength(0);
            byte[] stored = _compress ? Compress(payload) : payload;
            BinaryWriter w = new BinaryWriter(_file);
            uint size = (uint)(32 + stored.Length);
            w.Write(ObjectSignature);
            w.Write((ushort)16);
            w.Write((ushort)1);
            w.Write(size);
            w.Write((uint)10);
            w.Write((ushort)(_compress ? 2 : 0));
            w.Write((ushort)0);
            w.Write((uint)0);
            w.Write((uint)payload.Length);
            w.Write((uint)0);
            w.Write(stored);
            w.Write(new byte[size % 4]);
            _uncompressedSize += 32 + payload.Length + size % 4;
        }

        /// <summary>
        /// A zlib stream: header, deflate data and the Adler-32 sum of the data.
        /// </summary>
        private static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
                    deflate.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                foreach (byte value in data)
                {
                    a = (a + value) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                output.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                return output.ToArray();
            }
        }

        private static void WriteSystemTime(BinaryWriter w, DateTime time)
        {
            foreach (int field in new[] { time.Year, time.Month, (int)time.DayOfWeek, time.Day, time.Hour, time.Minute, time.Second, time.Millisecond })
                w.Write((ushort)field);
        }

        public void Dispose()
        {
            if (_pending.Length > 0)
                WriteContainer();
            BinaryWriter w = new BinaryWriter(_file);
            long fileSize = _file.Length;
            _file.Seek(0, SeekOrigin.Begin);
            w.Write(0x47474F4Cu); // "LOGG"
            w.Write((uint)FileHeaderSize);
            w.Write(new byte[8]);
            w.Write((ulong)fileSize);
            w.Write((ulong)_uncompressedSize);
            w.Write(_objectCount);
            w.Write(_objectCount);
            WriteSystemTime(w, _started);
            WriteSystemTime(w, _started.AddSeconds(_firstTime.HasValue ? _lastTime - _firstTime.Value : 0));
            w.Flush();
            _file.Dispose();
        }
    }
}
