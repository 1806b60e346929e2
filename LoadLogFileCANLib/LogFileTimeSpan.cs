using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using log4net;

namespace LoadLogFileCANLib
{
    /// <summary>
    /// Quick scan of the recorded time stamps of a log file. ASC and BLF files are parsed
    /// directly from the file bytes, without opening the file through the LogWrapper library,
    /// because opening a big log file with the LogWrapper library can take a long time.
    /// </summary>
    internal static class LogFileTimeSpan
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// ASC windows start at 64 KiB and double up to 16 MiB, which is at most 9 reads per end. A
        /// message farther than that from an end is not found.
        /// </summary>
        const int AscFirstWindowSize = 64 * 1024;
        const int AscMaxWindowSize = 16 * 1024 * 1024;

        static readonly char[] AscSeparators = new char[] { ' ', '\t', '\r' };

        /// <summary>
        /// Compared with the little endian value that BinaryReader returns for the four signature
        /// bytes.
        /// </summary>
        const uint BlfFileSignature = 0x47474F4C; // "LOGG"
        const uint BlfObjectSignature = 0x4A424F4C; // "LOBJ"
        const uint BlfLogContainer = 10;
        const uint BlfTimeInNanoSec = 2;

        // Only the first and the last few containers are read to find the time span,
        // scanning all containers would be needlessly slow for big log files.
        const int BlfMaxContainersToTry = 8;

        // Object types of the recorded CAN and CAN FD messages.
        static readonly HashSet<uint> BlfMessageTypes = new HashSet<uint> { 1, 73, 86, 100, 101, 104 };

        /// <summary>
        /// File offset and total size of one log container object, header included.
        /// </summary>
        struct BlfContainer {
            public long Offset;
            public uint Size;
        }

        /// <summary>
        /// Reads the time stamps of the first and last recorded messages of a log file.
        /// Returns false if the time span could not be determined.
        /// </summary>
        public static bool TryRead(string fileName, bool isBlf, out double first, out double last)
        {
            first = 0;
            last = 0;
            // Every exception becomes false with a warning, so callers only see the result flag.
            try
            {
                if (isBlf)
                    return TryReadBlf(fileName, out first, out last);
                return TryReadAsc(fileName, out first, out last);
            }
            catch (Exception e)
            {
                log.Warn("Could not read the time span of log file " + fileName, e);
                return false;
            }
        }

        /// <summary>
        /// The header of the log file starts with lines like
        /// "begin base hex  timestamps absolute" which need to be skipped.
        /// The last line of the log file can be an unrelated line like
        /// "Time stamp: Thu Apr 16 10:35:08 PM 2020", so the reading of the
        /// last recorded message scans backwards.
        /// </summary>
        static bool TryReadAsc(string fileName, out double first, out double last)
        {
            first = 0;
            last = 0;
            // FileShare.ReadWrite lets the scan open a file that another process still has open
            // for writing.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                long length = stream.Length;
                bool firstFound = false;
                bool lastFound = false;

                // The message lines appear already in the beginning of the log file, but
                // event, statistics and bit rate lines can come before the first message
                // line, so the read window doubles until a message line is found.
                int windowSize = AscFirstWindowSize;
                while (!firstFound)
                {
                    int size = (int)Math.Min(windowSize, length);
                    string[] lines = ReadAscLines(stream, 0, size);
                    // The last line of the window can be incomplete, full lines when
                    // the whole file was read.
                    int checkCount = (size < length) ? lines.Length - 1 : lines.Length;
                    for (int i = 0; i < checkCount && !firstFound; i++)
                        firstFound = TryParseAscMessageTimeStamp(lines[i], out first);
                    // Stops once the whole file or the largest window has been read.
                    if (size >= length || windowSize >= AscMaxWindowSize)
                        break;
                    windowSize *= 2;
                }

                windowSize = AscFirstWindowSize;
                while (!lastFound)
                {
                    int size = (int)Math.Min(windowSize, length);
                    string[] lines = ReadAscLines(stream, length - size, size);
                    // Only the first line of a window read from the end of the file can be incomplete.
                    int firstIndex = (size < length) ? 1 : 0;
                    for (int i = lines.Length - 1; i >= firstIndex && !lastFound; i--)
                        lastFound = TryParseAscMessageTimeStamp(lines[i], out last);
                    if (size >= length || windowSize >= AscMaxWindowSize)
                        break;
                    windowSize *= 2;
                }
                // The span is only known when both ends gave a message stamp.
                return firstFound && lastFound;
            }
        }

        /// <summary>
        /// Reads up to size bytes from offset, fewer at the end of the file, and splits at '\n'. A
        /// trailing '\r' is dropped later as a separator.
        /// </summary>
        static string[] ReadAscLines(FileStream stream, long offset, int size)
        {
            byte[] buffer = new byte[size];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0;
            while (read < size)
            {
                int count = stream.Read(buffer, read, size - read);
                if (count <= 0)
                    break;
                read += count;
            }
            return System.Text.Encoding.ASCII.GetString(buffer, 0, read).Split(new char[] { '\n' });
        }

        /// <summary>
        /// Parses one ASC log file message line. The supported lines start with the time stamp,
        /// the CAN channel and then the CAN id, for example:
        /// 2.4510 1 Rx 0009 0007 [8] 01 00 00 00 FF FF FF F2
        /// 4382.6604 CANFD 1 Rx 5FCFFCF 2 64 8 ...
        /// Statistics, bit rate and event lines do not match and return false.
        /// </summary>
        static bool TryParseAscMessageTimeStamp(string line, out double timeStamp)
        {
            timeStamp = 0;
            string[] parts = line.Split(AscSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return false;
            // A comma is accepted as the decimal separator, and the invariant culture keeps
            // parsing independent of the system locale.
            if (!double.TryParse(parts[0].Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out timeStamp))
                return false;

            // CANFD lines carry the channel one token later.
            int channelIndex = 1;
            if (parts[1].StartsWith("CANFD", StringComparison.Ordinal))
                channelIndex = 2;
            if (parts.Length <= channelIndex)
                return false;
            int channel;
            return int.TryParse(parts[channelIndex], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out channel);
        }

        /// <summary>
        /// Reads the time stamps of the first and last recorded CAN or CAN FD messages from the packed
        /// log containers of the BLF file. Uncompressed containers are read directly, zlib
        /// compressed containers are inflated with DeflateStream.
        /// </summary>
        static bool TryReadBlf(string fileName, out double first, out double last)
        {
            first = 0;
            last = 0;
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                long length = stream.Length;
                // Rejects files shorter than 144 bytes or without the LOGG signature.
                if (length < 144 || reader.ReadUInt32() != BlfFileSignature)
                    return false;

                // The second header field gives the header size, and the object list starts right
                // after it.
                uint headerSize = reader.ReadUInt32();
                List<BlfContainer> containers = new List<BlfContainer>();
                long position = headerSize;
                while (position + 32 <= length)
                {
                    stream.Seek(position, SeekOrigin.Begin);
                    if (reader.ReadUInt32() != BlfObjectSignature)
                        break;
                    reader.ReadUInt16(); // header size
                    reader.ReadUInt16(); // header version
                    uint objectSize = reader.ReadUInt32();
                    uint objectType = reader.ReadUInt32();
                    // A size below 16 could keep the position from moving forward, so the walk
                    // stops instead.
                    if (objectSize < 16)
                        break;
                    // Only containers that lie fully inside the file are kept, so a cut off last
                    // container is left out.
                    if (objectType == BlfLogContainer && position + objectSize <= length)
                        containers.Add(new BlfContainer { Offset = position, Size = objectSize });
                    // Each object is followed by objectSize % 4 padding bytes.
                    position += objectSize + (objectSize % 4);
                }

                bool firstFound = false;
                // At most the first 8 containers are tried. Containers without message objects are
                // passed over.
                for (int i = 0; i < containers.Count && i < BlfMaxContainersToTry && !firstFound; i++)
                {
                    List<double> timeStamps = ReadBlfContainerTimeStamps(stream, reader, containers[i]);
                    if (timeStamps.Count > 0)
                    {
                        first = timeStamps[0];
                        firstFound = true;
                    }
                }

                bool lastFound = false;
                for (int i = containers.Count - 1; i >= 0 && i >= containers.Count - BlfMaxContainersToTry && !lastFound; i--)
                {
                    List<double> timeStamps = ReadBlfContainerTimeStamps(stream, reader, containers[i]);
                    if (timeStamps.Count > 0)
                    {
                        last = timeStamps[timeStamps.Count - 1];
                        lastFound = true;
                    }
                }

                if (firstFound && lastFound)
                    return true;

                // No message time stamp found at the end of the file, the duration
                // stored in the file header still gives the time span.
                double duration;
                // The fallback uses the start and stop times stored in the file header. Message
                // stamps count from the start, so the last one lies at about the duration.
                if (firstFound && TryReadBlfHeaderDuration(stream, reader, out duration))
                {
                    last = duration;
                    return true;
                }
                return false;
            }
        }

        static List<double> ReadBlfContainerTimeStamps(FileStream stream, BinaryReader reader, BlfContainer container)
        {
            List<double> result = new List<double>();
            // Content of the container, starts after the LOBJ header and the
            // log container header.
            stream.Seek(container.Offset + 16, SeekOrigin.Begin);
            ushort compressionMethod = reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt32(); // reserved
            uint sizeBeforeCompression = reader.ReadUInt32();
            reader.ReadUInt32(); // reserved
            // The payload is the container size minus the 16 byte object header and the 16 byte
            // container header.
            byte[] payload = reader.ReadBytes((int)container.Size - 32);

            byte[] data;
            // 0 means stored and 2 means zlib. Any other method gives no stamps.
            if (compressionMethod == 0)
            {
                data = payload;
            }
            else if (compressionMethod == 2 && payload.Length > 2)
            {
                // Two leading zlib header bytes are skipped, the actual deflate stream
                // (wbits -15) starts after them.
                // The buffer grows with the inflated data, up to the size stated in the header.
                using (MemoryStream deflated = new MemoryStream(payload, 2, payload.Length - 2))
                using (DeflateStream inflate = new DeflateStream(deflated, CompressionMode.Decompress))
                using (MemoryStream inflated = new MemoryStream())
                {
                    byte[] chunk = new byte[81920];
                    // Inflation stops at sizeBeforeCompression, or earlier if the stream ends
                    // first.
                    long remaining = sizeBeforeCompression;
                    while (remaining > 0)
                    {
                        int count = inflate.Read(chunk, 0, (int)Math.Min(chunk.Length, remaining));
                        if (count <= 0)
                            break;
                        inflated.Write(chunk, 0, count);
                        remaining -= count;
                    }
                    data = inflated.ToArray();
                }
            }
            else
            {
                return result;
            }

            // Scan for the object signature of the recorded objects. Signature matches
            // with an object type that is not a message type are skipped.
            for (int i = 0; i + 32 <= data.Length; i++)
            {
                if (BitConverter.ToUInt32(data, i) != BlfObjectSignature)
                    continue;
                ushort flags = BitConverter.ToUInt16(data, i + 6);
                uint objectSize = BitConverter.ToUInt32(data, i + 8);
                uint objectType = BitConverter.ToUInt32(data, i + 12);
                // Objects shorter than 32 bytes cannot hold the stamp read below.
                if (!BlfMessageTypes.Contains(objectType) || objectSize < 32)
                    continue;

                // The value at offset 6 must be 1 or 2, otherwise the match is ignored.
                if (flags == BlfTimeInNanoSec || flags == 1)
                {
                    uint headerType = BitConverter.ToUInt32(data, i + 16);
                    ulong t = BitConverter.ToUInt64(data, i + 24);
                    // BLF time stamp 2 = nanoseconds, otherwise 10 microsecond ticks
                    double stamp = (headerType == BlfTimeInNanoSec) ? t / 1e9 : t / 1e5;
                    result.Add(stamp);
                    // Skip past the 32 byte object header, the scan continues inside the object.
                    i += 31;
                }
            }
            // Stamps come in file order, and callers take the first and the last.
            return result;
        }

        static bool TryReadBlfHeaderDuration(FileStream stream, BinaryReader reader, out double seconds)
        {
            seconds = 0;
            // Start and stop times are two 16 byte system time records from offset 40.
            stream.Seek(40, SeekOrigin.Begin);
            DateTime startTime;
            DateTime stopTime;
            // A stop time before the start counts as unknown.
            if (!TryReadSystemTime(reader, out startTime) || !TryReadSystemTime(reader, out stopTime) || stopTime < startTime)
                return false;
            seconds = (stopTime - startTime).TotalSeconds;
            return true;
        }

        static bool TryReadSystemTime(BinaryReader reader, out DateTime time)
        {
            time = DateTime.MinValue;
            ushort year = reader.ReadUInt16();
            ushort month = reader.ReadUInt16();
            reader.ReadUInt16(); // weekday
            ushort day = reader.ReadUInt16();
            ushort hour = reader.ReadUInt16();
            ushort minute = reader.ReadUInt16();
            ushort second = reader.ReadUInt16();
            ushort milliseconds = reader.ReadUInt16();
            // The range checks reject most bad fields without an exception. Impossible dates such
            // as April 31 still throw and are caught below.
            if (year < 1601 || month < 1 || month > 12 || day < 1 || day > 31 || hour > 23 || minute > 59 || second > 59 || milliseconds > 999)
                return false;
            try
            {
                time = new DateTime(year, month, day, hour, minute, second, milliseconds);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }
    }
}
